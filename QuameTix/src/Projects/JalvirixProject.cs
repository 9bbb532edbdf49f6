/*
 * Holds one project's settings (configuration, connection, file header, visible columns) and
 * builds the two protocol objects it is made of: the constructor turns the internal and external
 * protocol enums into mInternal and mExternal, then creates the empty conversion, remapping, OEM
 * and link-table lists. Grid rows are laid out as the internal columns first, then the external
 * columns, then the conversion column. CheckThisRow, SortByNumber and CheckConversionRowIntegrity
 * depend on that layout and split a row or column index between the two protocol objects. Abstract
 * members leave XML parsing, grid columns, validation, XBL generation and licensing to each
 * project type. Most virtual members default to an empty, permissive or delegating result.
 */
using ClosedXML.Excel;
using QuameTix.Enums;
using QuameTix.Protocols;
using QuameTix.Protocols.ASCII.Internal;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.BAC.External;
using QuameTix.Protocols.Dummy;
using QuameTix.Protocols.DALI.External;
using QuameTix.Protocols.FJ;
using QuameTix.Protocols.HS;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.Internal;
using QuameTix.Protocols.KNX.Internal.HVAC;
using QuameTix.Protocols.KNX.External;
using QuameTix.Protocols.LON.External;
using QuameTix.Protocols.ME;
using QuameTix.Protocols.MB.External;
using QuameTix.Protocols.MB.Internal;
using QuameTix.Protocols.MBUS.External;
using QuameTix.Protocols.MB.Router;
using QuameTix.Protocols.PA;
using QuameTix.Protocols.PRT.External;
using QuameTix.Protocols.SM;
using QuameTix.Properties;
using Resources = QuameTix.Properties.Resources;
using SelroTor;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using SelroTor.Enums;

namespace QuameTix.Projects
{
    public abstract class JalvirixProject
    {
        #region Properties

        /// <summary>
        /// Config details
        /// </summary>
        public string ConfigName { get; set; }
        public string ConfigIP { get; set; }
        public string ConfigNetMask { get; set; }
        public string ConfigGateway { get; set; }
        public bool ConfigDHCP { get; set; }
        public string ConfigPwd { get; set; }
        public Extra_Protocol ExtraProtocol { get; set; }
        public bool HideDisabledRows { get; set; }


        /// <summary>
        /// Design asked to not show deprecated project notification more than once.
        /// </summary>
        public bool DontShowIsLowProject { get; set; }
       
        /// <summary>
        /// Left null until ParseHvacAddresses assigns it, since the constructor does not create it.
        /// </summary>
        public StoredHvacAddresses AddressesStorer { get; set; }

        /// <summary>
        /// Properties of configuration (previously stored in a superclass of interface JalvirixProjectProperties).
        /// </summary>
        private string _orderCode = null;

        public string ProjectName { get; set; }
        public string ProjectDescription { get; set; }
        /// <summary>
        /// Reads and writes _orderCode, which starts as null.
        /// </summary>
        public string OrderCode { get { return this._orderCode; } set { this._orderCode = value; } }

        /// <summary>
        /// None of the three column lists is created by the constructor, so each stays null until a
        /// caller assigns it.
        /// </summary>
        private List<int> _visibleColumns;
        public List<int> VisibleColumns { get { return this._visibleColumns; } set { this._visibleColumns = value; } }
        private List<int> _diagnosticColumns;
        public List<int> DiagnosticColumns { get { return this._diagnosticColumns; } set { this._diagnosticColumns = value; } }
        private List<int> _colsWidth;
        public List<int> ColumnsWidth { get { return this._colsWidth; } set { this._colsWidth = value; } }

        // Connection properties.
        private string _connPort = null;
        /// <summary>
        /// Connection fields start as null strings, and false for the USB mode, until a caller sets
        /// them through the Connection properties below.
        /// </summary>
        private string _connPwd = null;
        private string _connDevice = null;
        private bool _connMode = false;


        // LIMITED PROJECT PROPERTIES.
        public virtual bool USBOptionsAvailable { get { return false; } }

        // Connection properties.
        public string ConnectionPort { get { return this._connPort; } set { this._connPort = value; } }
        public string ConnectionPwd { get { return this._connPwd; } set { this._connPwd = value; } }
        public string ConnectionDevice { get { return this._connDevice; } set { this._connDevice = value; } }
        /// <summary>
        /// ConnectionUSB is stored in _connMode.
        /// </summary>
        public bool ConnectionUSB { get { return this._connMode; } set { this._connMode = value; } }

        /// <summary>
        /// Header fields have no initializers, so they hold the type defaults (null, false or 0)
        /// until assigned.
        /// </summary>
        private string _headerDescription;
        private Version _headerVersion;
        private Version _creationVersion;
        private Version _headerCompVersion;
        private string _headerTimestamp;
        private bool _headerEndianess;
        private int _headerLicenseMode;
        private string _headerCompatibilityID;

        public string HeaderDescription { get { return this._headerDescription; } set { this._headerDescription = value; } }
        public Version HeaderVersion { get { return this._headerVersion; } set { this._headerVersion = value; } }
        public Version CreationVersion { get { return this._creationVersion; } set { this._creationVersion = value; } }

        public Version HeaderCompVersion { get { return this._headerCompVersion; } set { this._headerCompVersion = value; } }
        public string HeaderTimestamp { get { return this._headerTimestamp; } set { this._headerTimestamp = value; } }
        public bool HeaderEndianess { get { return this._headerEndianess; } set { this._headerEndianess = value; } }
        public int HeaderLicenseMode { get { return this._headerLicenseMode; } set { this._headerLicenseMode = value; } }
        public string HeaderCompatibilityID { get { return this._headerCompatibilityID; } set { this._headerCompatibilityID = value; } }
        #endregion Properties

        /// <summary>
        /// CheckDeviceMatches passes this value to the licence check together with the discovered
        /// device's application name.
        /// </summary>
        public abstract CompId CompatibilityID { get; }

        // Project objects.
        public UsbConfig usbConfig;
        /// <summary>
        /// Assigned in the constructor from the internal protocol enum. The delegating members
        /// below (tab names, forms, column headers, prefixes, write flags, XBL nodes) call through
        /// this object and the external one.
        /// </summary>
        public Protocols.InternalProtocol mInternal;
        public Protocols.ExternalProtocol mExternal;
        /// <summary>
        /// Copies of the enum values given to the constructor, kept next to the protocol objects
        /// built from them.
        /// </summary>
        public Internal_Protocol _internalProtocol;
        public External_Protocol _externalProtocol;

        // Conversions.
        public List<Conversion> mFilters, mOperations;

        // Mappings
        public List<RemapLut> mRemappings;

        // Types.
        public Internal_Protocol _internalType;
        /// <summary>
        /// Only _externalType has an initializer. The constructor sets neither _internalType nor
        /// _externalType.
        /// </summary>
        public External_Protocol _externalType = External_Protocol.NOT_DEFINED;

        /// <summary>
        /// Created at the end of the constructor, together with the filter, operation, remapping
        /// and OEM lists.
        /// </summary>
        public LinkTable mLinkTable;

        /// <summary>
        /// Not created by the constructor, so both stay null until assigned.
        /// </summary>
        public List<Conversion> activeConversions;
        public List<RemapLut> activeMappings;

        // Others Oems
        public List<int> OemCodes;

        /// <summary>
        /// Created once in the constructor. Like any System.Threading.Mutex, it must be released by
        /// the thread that acquired it.
        /// </summary>
        public Mutex updateSignalsMutex;

        // Events handler for Excel import/export.
        #region Events handler for Excel import/export.

        public virtual event EventHandler UpdateSignalsGridView;
        public virtual event EventHandler UpdateThisSignalGridView;
        public virtual event EventHandler SetColumnReadOnly;
        public virtual event EventHandler UpdateNeedSave;
        public virtual event EventHandler AutoEnumColMainHandler;
        public virtual event EventHandler AutoEnumKNXColMainHandler;
        public virtual event EventHandler AutoEnumASCIIColMainHandler;
        public virtual event EventHandler StopUpdateSignalsGridView;
        #endregion Events handler for Excel import/export.

        #region Constructor

        /// <summary>
        /// initializeForm is passed on to every protocol constructor below. Each pair of enum
        /// values builds exactly one internal and at most one external protocol object.
        /// </summary>
        protected JalvirixProject(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true)
        {
            this.updateSignalsMutex = new Mutex();
            this._internalProtocol = _internal;
            this._externalProtocol = _external;

            Exception thrownError = null;
            try
            {

                #region Protocol switch for internal type.

                // Picks the internal protocol class from the enum. MBS and ASCII are both built
                // with false as their first argument.
                switch (_internal)
                {
                    case Internal_Protocol.BACNET:
                        this.mInternal = new InternalBacNet(initializeForm);
                        break;

                    case Internal_Protocol.KNX:
                        this.mInternal = new InternalKnx(initializeForm, DPTSpecificSelection.COMMON);
                        break;

                    case Internal_Protocol.MBS:
                        this.mInternal = new InternalMbs(false, initializeForm);
                        break;

                    case Internal_Protocol.KNX_HVAC:
                        this.mInternal = new InternalKnx_Hvac(initializeForm, DPTSpecificSelection.COMMON);
                        break;

                    case Internal_Protocol.ASCII:
                        this.mInternal = new InternalAscii(false, initializeForm);
                        break;

                    case Internal_Protocol.BACNETROUTER:
                        this.mInternal = new InternalBacNetRouter(initializeForm);
                        break;

                    // An unmatched internal type leaves mInternal null. The event subscription
                    // right after the switch then throws, and that exception is caught, logged and
                    // rethrown below.
                    default:
                        break;
                }

                #endregion Protocol switch for internal type.

                // Check if we have updated values
                this.mInternal.UpdateSignalsGridViewInternal += new EventHandler(this.UpdateSignalsGrid);

                #region Protocol switch for external type.

                // Picks the external protocol class. These classes take their own argument lists,
                // so each case builds its object separately.
                switch (_external)
                {
                    case External_Protocol.KNX:
                        this.mExternal = new ExternalKnx(initializeForm, DPTSpecificSelection.COMMON);
                        break;

                    case External_Protocol.MBM:
                        // MBM, DALI, BACnet and LON externals receive
                        // Internal_Protocol.NOT_DEFINED, not the internal type given to this
                        // constructor.
                        this.mExternal = new ExternalMbm(Internal_Protocol.NOT_DEFINED, initializeForm);
                        break;

                    case External_Protocol.FUJITSU:
                        this.mExternal = new ExternalFj(initializeForm);
                        break;

                    case External_Protocol.MBUS:
                        // The M-Bus external is the only one that receives this project instance.
                        this.mExternal = new ExternalMbus(this, initializeForm);
                        break;

                    case External_Protocol.ME:
                        this.mExternal = new ExternalME(initializeForm);
                        break;

                    case External_Protocol.SM:
                        this.mExternal = new ExternalSM(initializeForm);
                        break;

                    case External_Protocol.DALI:
                        this.mExternal = new ExternalDali(Internal_Protocol.NOT_DEFINED, initializeForm);
                        break;

                    case External_Protocol.BACNET:
                        this.mExternal = new ExternalBacNet(Internal_Protocol.NOT_DEFINED, initializeForm);
                        break;

                    case External_Protocol.HISENSE:
                        // HISENSE and HITACHI share ExternalHs and differ only in the boolean
                        // passed here (false here, true for HITACHI).
                        this.mExternal = new ExternalHs(false, initializeForm);
                        break;

                    case External_Protocol.HITACHI:
                        this.mExternal = new ExternalHs(true, initializeForm);
                        break;

                    case External_Protocol.PROFINET:
                        this.mExternal = new ExternalPrt(initializeForm);
                        break;

                    case External_Protocol.PA:
                        mExternal = new ExternalPA(initializeForm);
                        break;

                    case External_Protocol.LON:
                        this.mExternal = new ExternalLon(Internal_Protocol.NOT_DEFINED, initializeForm);
                        break;
                    case External_Protocol.MBSROUTER:
                        this.mExternal = new ExternalMBSRouter(initializeForm, true);
                        break;

                    case External_Protocol.DUMMY:
                        this.mExternal = new ExternalDummy(initializeForm);
                        break;
                    // Unlike the internal switch, an unmatched external type raises nothing here:
                    // mExternal stays null and the lists below are still created.
                    default:
                        break;
                }

                #endregion Protocol switch for external type.
            }
            catch (Exception ex)
            {
                // The exception is only stored here, so that logging and rethrowing happen after
                // the try block.
                thrownError = ex;
            }

            // On error the constructor logs and throws again, so no half-built project (with null
            // lists and link table) is returned; ProjectParser turns the exception into no project.
            if (thrownError != null)
            {
                JalvirixLog.WriteError(Properties.Resources.message_errorLoadProject, thrownError);
                throw thrownError;
            }


            // These lists are created only once both protocol objects exist.
            // CreateDefaultConversions later replaces mFilters and mOperations with new lists
            // rather than adding to these.
            this.mFilters = new List<Conversion>();
            this.mOperations = new List<Conversion>();
            this.mRemappings = new List<RemapLut>();
            this.OemCodes = new List<int>();
            this.mLinkTable = new LinkTable();
        }

        #endregion Constructor

        public abstract List<DataGridViewColumn> GetSpecificColumnHeaders();

        public abstract List<int> GetListVisibleCols();

        public abstract Form LoadInternalForm();

        public abstract Form LoadExternalForm();

        public abstract void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex);

        public virtual void ParseExternalProtocol(XmlNode node)
        {
        }

        public virtual void SetManualLicense(int selectedIndex, string deviceLicense)
        {
        }

        public virtual void AddTemplate(object sender, EventArgs e)
        {
        }

        internal virtual void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {

        }

        /// <summary>
        /// By default there is no change message and the result is false.
        /// </summary>
        public virtual bool RowModificationPostActions(out string changeMessage, Signals_Tab_Utils control = null)
        {
            changeMessage = "";
            return false;
        }

        public abstract bool PreXBLActions(out string messageError);

        public abstract bool PostXBLActions(out string messageError);

        #region Specific Fujitsu / Hisense / Special methods

        public abstract void DeleteObject(int index);

        #endregion Specific Fujitsu / Hisense / Special methods

        public abstract void ParseInternalProtocol(XmlNode node);

        public virtual Form LoadExtraMBSForm()
        {
            return null;
        }

        public virtual List<DataGridViewColumn> GetExtraColumnHeaders()
        {
            return new List<DataGridViewColumn>();
        }

        public abstract void LoadInternalConfigOptions(Control _formInternal);

        public abstract void LoadExternalConfigOptions(Control _formExternal);

        public virtual void LoadExtraConfigOptions(Control _formInternal)
        {
        }

        public virtual string GetExtraTabName()
        {
            return "";
        }

        /// <summary>
        /// When conversions are enabled, validates the text in the conversion column, which sits
        /// right after all internal and external columns. Otherwise the row is OK.
        /// </summary>
        public virtual RowValidation CheckConversionRowIntegrity(DataGridViewRow row, System.Collections.Generic.List<BACnetMAPState> listMAPStates = null)
        {
            if (this.ConversionsEnabled())
            {
                // Example: 5 internal and 7 external columns give cell index 12, the first cell
                // after both protocol blocks.
                int internalExternal = this.mExternal.GetExternalCols().Count + this.mInternal.GetInternalCols().Count;
                // The cell value is cast to string, so a null value passes through as null and a
                // non-string value throws InvalidCastException.
                return JalvirixConversion.CheckThisConversionValue((string)row.Cells[internalExternal].Value, listMAPStates);
            }
            return RowValidation.OK;
        }

        public virtual int[] GetInternalIdxSelectables()
        {
            return null;
        }

        public virtual int[] GetExternalIdxSelectables()
        {
            return null;
        }

        /// <summary>
        /// Called after CheckThisRowSpecific. When we complete the check row with internal and external
        /// We create a dataGridViewRow object to get the old values of the internal and external cells in the row
        /// that we are checking.
        /// After we copy the old cells of external to internal.
        /// We do the same for the other object.
        /// At the end we returns the updated row.
        /// </summary>
        /// <param name="oldDataRow"></param>
        /// <param name="isCorrect"></param>
        /// <returns></returns>
        public virtual DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, ref bool isCorrect, int indexChanged)
        {
            // returnDataRow is the same object as oldDataRow, so every write below changes the
            // caller's row in place.
            DataGridViewRow returnDataRow = oldDataRow;
            // A detached row that holds cloned cells, so each protocol's check sees its own
            // columns starting at index 0.
            DataGridViewRow tempDataRow = new DataGridViewRow();


            #region Populate all the cells from the internal part - assign to common dataGridViewRow

            // Clears ReadOnly on the live cell and on its clone, and copies Value onto the clone
            // explicitly. CheckInternalRow then decides the ReadOnly state that gets copied back.
            for (int y = 0; y < this.mInternal.GetInternalCols().Count; y++)
            {
                oldDataRow.Cells[y].ReadOnly = false;
                DataGridViewCell _cell = (DataGridViewCell)oldDataRow.Cells[y].Clone();
                _cell.Value = oldDataRow.Cells[y].Value;
                tempDataRow.Cells.Add(_cell);
                _cell.ReadOnly = false;
            }

            #endregion Populate all the cells from the internal part - assign to common dataGridViewRow

            #region Check only internal values - Use a virtual dataGridViewRow

            // indexChanged is passed unchanged, because internal columns start at row index 0.
            tempDataRow = this.CheckInternalRow(tempDataRow, indexChanged, ref isCorrect);
            // On failure the caller gets null and the external check is skipped. The live internal
            // cells stay unlocked from the loop above.
            if (!isCorrect) return null;

            #endregion Check only internal values - Use a virtual dataGridViewRow

            #region Assign common row to internal row

            // Copies the checked values and ReadOnly flags back into the first internal-count
            // cells of the live row.
            for (int y = 0; y < this.mInternal.GetInternalCols().Count; y++)
            {
                returnDataRow.Cells[y].Value = tempDataRow.Cells[y].Value;
                returnDataRow.Cells[y].ReadOnly = tempDataRow.Cells[y].ReadOnly;
            }

            #endregion Assign common row to internal row

            // The temporary row is rebuilt for the external block. Internal cells have already
            // been written back, so a failed external check still leaves them changed.
            tempDataRow = new DataGridViewRow();

            #region Populate all the cells from the external part - assign to common dataGridViewRow

            // Example: 4 internal and 6 external columns copy live cells 4 to 9 into temporary
            // positions 0 to 5.
            for (int y = this.mInternal.GetInternalCols().Count; y < this.mExternal.GetExternalCols().Count + this.mInternal.GetInternalCols().Count; y++)
            {
                oldDataRow.Cells[y].ReadOnly = false;
                DataGridViewCell _cell = (DataGridViewCell)oldDataRow.Cells[y].Clone();
                _cell.Value = oldDataRow.Cells[y].Value;
                tempDataRow.Cells.Add(_cell);
                _cell.ReadOnly = false;
            }

            #endregion Populate all the cells from the external part - assign to common dataGridViewRow

            #region Check only external values - Use a virtual dataGridViewRow

            // The changed column is moved into external-local numbering. With 4 internal columns,
            // changed column 6 becomes 2, and an internal column such as 2 becomes -2.
            tempDataRow = this.CheckExternalRow(tempDataRow, indexChanged - this.mInternal.GetInternalCols().Count, ref isCorrect);
            if (!isCorrect) return null;

            #endregion Check only external values - Use a virtual dataGridViewRow

            #region Assign common row to external row

            for (int y = this.mInternal.GetInternalCols().Count; y < this.mExternal.GetExternalCols().Count + this.mInternal.GetInternalCols().Count; y++)
            {
                // Subtracting the internal count maps live cell y back to the temporary cell that
                // was built from it (live 4 to temporary 0 in the example above).
                returnDataRow.Cells[y].Value = tempDataRow.Cells[y - this.mInternal.GetInternalCols().Count].Value;
                returnDataRow.Cells[y].ReadOnly = tempDataRow.Cells[y - this.mInternal.GetInternalCols().Count].ReadOnly;
            }

            #endregion Assign common row to external row

            // The project-specific step runs last on the merged row, with rowIndex left at its
            // default of -1.
            returnDataRow = this.CheckThisRowSpecific(returnDataRow, indexChanged);

            return returnDataRow;
        }

        /// <summary>
        /// Check if some columns are correct.
        /// This method becomes more sense in KNX/BacNet because we need to detect if
        /// the _cell details are correct.
        /// At the end checks if the column details are empty.
        /// If not we call method that does specific checks in subclass _cell.
        /// </summary>
        /// <param name="tempDataRow"></param>
        /// <param name="isCorrect"></param>
        /// <returns></returns>
        public abstract DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect);

        public abstract DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect);

        public abstract bool ValidateCell(int colIndex, object formattedValue, out string errorMessage);

        /// <summary>
        /// The base accepts every Excel row and returns an empty message.
        /// </summary>
        public virtual RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            errorMessage = "";
            return RowValidation.OK;
        }

        /// <summary>
        /// Only exists in HVAC protocol.
        /// </summary>
        /// <param name="newDataRow"></param>
        /// <param name="indexChanged"></param>
        /// <returns></returns>
        public virtual DataGridViewRow CheckThisRowSpecific(DataGridViewRow newDataRow, int indexChanged, int rowIndex = -1)
        {
            // The base returns the row unchanged.
            return newDataRow;
        }

        public virtual void ParseExtraProtocol(XmlNode node)
        {

        }

        /// <summary>
        /// Each call replaces AddressesStorer with a new object built from the node.
        /// </summary>
        public virtual void ParseHvacAddresses(XmlNode node)
        {
            this.AddressesStorer = new StoredHvacAddresses(node);
        }

        /// <summary>
        /// Create our internal protocol from V4. ONLY from 59 V4.
        /// </summary>
        /// <param name="iniFile"></param>
        /// <param name="signalsFile"></param>
        /// <param name="externalName"></param>
        /// <returns></returns>
        public virtual bool ParseInternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName)
        {
            // Returning false means the base does not parse an internal protocol from the older
            // format.
            return false;
        }

        /// <summary>
        /// Create our internal protocol from V4. ONLY from 59 V4.
        /// </summary>
        /// <param name="iniFile"></param>
        /// <param name="signalsFile"></param>
        /// <param name="externalName"></param>
        /// <param name="conversions"></param>
        /// <returns></returns>
        public virtual bool ParseExternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName,
            out System.Collections.Generic.List<ConversionV4> conversions)
        {
            // conversions is set to null, not to an empty list, so callers must check for null.
            conversions = null;
            return false;
        }

        /// <summary>
        /// Rebuilds the default conversion set. Filters take Index 0 to 4, operations Index 5 to 12
        /// and scales 13 to 14, and all of them go into mFilters or mOperations.
        /// </summary>
        public virtual bool CreateDefaultConversions()
        {
            // New lists are assigned, so any filters or operations already loaded are dropped, not
            // merged.
            this.mFilters = new List<Conversion>();
            this.mOperations = new List<Conversion>();

            #region Create filters.

            // The five filters differ only in their Param values and descriptions. Their Index
            // values match their positions in mFilters.
            Conversion filter1 = new Conversion
            {
                Type = ConversionType.FILTER,
                Index = 0,
                Param1 = 2,
                Param2 = 4,
                Param3 = 0,
                Param4 = 100,
                Description = "Limit to 0-100"
            };

            Conversion filter2 = new Conversion
            {
                Type = ConversionType.FILTER,
                Index = 1,
                Param1 = 2,
                Param2 = 4,
                Param3 = 0,
                Param4 = 255,
                Description = "Limit to 0-255"
            };

            Conversion filter3 = new Conversion
            {
                Type = ConversionType.FILTER,
                Index = 2,
                Param1 = 0,
                Param2 = 1,
                Param3 = 0,
                Param4 = 100,
                Description = "Is not 0"
            };

            Conversion filter4 = new Conversion
            {
                Type = ConversionType.FILTER,
                Index = 3,
                Param1 = 0,
                Param2 = 3,
                Param3 = 100,
                Param4 = 100,
                Description = "Is higher than 100"
            };

            Conversion filter5 = new Conversion
            {
                Type = ConversionType.FILTER,
                Index = 4,
                Param1 = 2,
                Param2 = 3,
                Param3 = 0,
                Param4 = 100,
                Description = "Is higher than 100"
            };

            #endregion Create filters.

            #region Create operatives.

            // Both temperature conversions are ARITH entries that use all of Param1 to Param3,
            // while the scaling entries below keep Param3 at 0.
            Conversion op1 = new Conversion
            {
                Type = ConversionType.ARITH,
                Index = 5,
                Param1 = -1,
                Param2 = 18,
                Param3 = 32,
                Param4 = 0,
                Description = "Celsius to Fahrenheit"
            };

            Conversion op2 = new Conversion
            {
                Type = ConversionType.ARITH,
                Index = 6,
                Param1 = -3,
                Param2 = 555,
                Param3 = -17.78f,
                Param4 = 0,
                Description = "Fahrenheit to Celsius"
            };

            // The x10/x100/x1000 and /10, /100, /1000 entries all have Param2 = 1 and differ only
            // in Param1: 1, 2, 3 for multiply and -1, -2, -3 for divide.
            Conversion op3 = new Conversion
            {
                Type = ConversionType.ARITH,
                Index = 7,
                Param1 = 1,
                Param2 = 1,
                Param3 = 0,
                Param4 = 0,
                Description = "x10"
            };

            Conversion op4 = new Conversion
            {
                Type = ConversionType.ARITH,
                Index = 8,
                Param1 = -1,
                Param2 = 1,
                Param3 = 0,
                Param4 = 0,
                Description = "/10"
            };

            Conversion op5 = new Conversion
            {
                Type = ConversionType.ARITH,
                Index = 9,
                Param1 = 2,
                Param2 = 1,
                Param3 = 0,
                Param4 = 0,
                Description = "x100"
            };

            Conversion op6 = new Conversion
            {
                Type = ConversionType.ARITH,
                Index = 10,
                Param1 = -2,
                Param2 = 1,
                Param3 = 0,
                Param4 = 0,
                Description = "/100"
            };

            Conversion op7 = new Conversion
            {
                Type = ConversionType.ARITH,
                Index = 11,
                Param1 = 3,
                Param2 = 1,
                Param3 = 0,
                Param4 = 0,
                Description = "x1000"
            };

            Conversion op8 = new Conversion
            {
                Type = ConversionType.ARITH,
                Index = 12,
                Param1 = -3,
                Param2 = 1,
                Param3 = 0,
                Param4 = 0,
                Description = "/1000"
            };

            #endregion Create operatives.

            #region Create scale operatives.

            // Scale entries are stored in mOperations next to the ARITH entries. Index 13 and 14
            // continue the numbering from op8.
            Conversion op9 = new Conversion
            {
                Type = ConversionType.SCALE,
                Index = 13,
                Param1 = 0,
                Param2 = 100,
                Param3 = 100,
                Param4 = 255,
                Description = "0-100 to 0-255"
            };

            Conversion op10 = new Conversion
            {
                Type = ConversionType.SCALE,
                Index = 14,
                Param1 = 0,
                Param2 = 255,
                Param3 = 0,
                Param4 = 100,
                Description = "0-255 to 0-100"
            };

            #endregion Create scale operatives.

            // Insertion order decides list position, so filters sit at positions 0 to 4 and
            // operations at positions 0 to 9 of their own lists.
            this.mFilters.Add(filter1);
            this.mFilters.Add(filter2);
            this.mFilters.Add(filter3);
            this.mFilters.Add(filter4);
            this.mFilters.Add(filter5);

            this.mOperations.Add(op1);
            this.mOperations.Add(op2);
            this.mOperations.Add(op3);
            this.mOperations.Add(op4);
            this.mOperations.Add(op5);
            this.mOperations.Add(op6);
            this.mOperations.Add(op7);
            this.mOperations.Add(op8);
            this.mOperations.Add(op9);
            this.mOperations.Add(op10);

            // Returns true on every path, since nothing in the method can fail.
            return true;
        }

        /// <summary>
        /// Both populate methods return an empty list by default, not null.
        /// </summary>
        public virtual List<DataGridViewRow> PopulateSummaryGridView()
        {
            return new List<DataGridViewRow>();
        }

        public virtual List<DataGridViewRow> PopulateEnabledSignalsGridView()
        {
            return new List<DataGridViewRow>();
        }

        public abstract void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam);

        public abstract bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage);

        /// <summary>
        /// The base returns the same node it was given, adding no extra XML.
        /// </summary>
        public virtual XmlElement GetExtraXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return node;
        }

        public abstract XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc);

        public abstract XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc);

        /// <summary>
        /// Both XBL node methods forward to the matching protocol object, which supplies the node
        /// and the error text.
        /// </summary>
        public virtual bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return this.mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public virtual bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return this.mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// With no extra protocol, the node is null while the result is still true, so callers must
        /// allow a successful null node.
        /// </summary>
        public virtual bool CreateExtraXBLNode(out XblNode internalNode, out string messageError)
        {
            internalNode = null;
            messageError = "";
            return true;
        }

        public abstract string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectId, string priority = "16");

        public abstract string[] CreateAskValueLines(int objConfigID);

        public virtual void InitializeExternalComms(V6CommObject commObject, Control frmExternal)
        {
        }

        public virtual void InitializeInternalComms(V6CommObject commObject, Control frmExternal)
        {
        }

        /// <summary>
        /// By default every row is removable and no row is virtual or general.
        /// </summary>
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

        public virtual System.Drawing.Color GetRowForeColor(int objectIndex)
        {
            return Color.Black;
        }

        /// <summary>
        /// A general row takes priority over a virtual one. Any other row gets the default colour.
        /// </summary>
        public virtual System.Drawing.Color GetRowBackColor(int objectIndex)
        {
            if (IsGeneralRow(objectIndex))
            {
                return JalvirixColors.BACK_CELL_GENERAL;
            }
            else if (IsVirtualRow(objectIndex))
            {
                return JalvirixColors.BACK_CELL_VIRTUAL;
            }

            return JalvirixColors.BACK_CELL_DEFAULT;
        }

        /// <summary>
        /// The index is forwarded unchanged. The external variant below does the same with
        /// mExternal.
        /// </summary>
        public virtual bool CheckWriteEnabledInternal(int index)
        {
            return this.mInternal.GetWriteEnabled(index);
        }

        public virtual bool CheckWriteEnabledExternal(int index)
        {
            return this.mExternal.GetWriteEnabled(index);
        }

        public virtual Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils dgv)
        {
            return null;
        }

        /// <summary>
        /// Method to populate the project from KNX custom excel (signal mode) - KNX internal, any external.
        /// </summary>
        /// <param name="dgv"></param>
        public virtual void PopulateProjectFromKNXDataGridView(DataGridView dgv, int replaceMode, bool descGP, bool descGS, bool descGA, bool descObjName, string separator, bool isESF)
        {

        }

        /// <summary>
        /// Shows the not-available message, with the first open form as owner, so at least one form
        /// must be open.
        /// </summary>
        public virtual void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_notAvailable, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Returns the licence check result for the device that matches connectDevice. In every
        /// other case (null or empty device list, empty connectDevice, an exception) it returns
        /// true.
        /// </summary>
        public virtual bool CheckDeviceMatches(List<DiscoveredDevice> devices, ConnMode connMode, string connectDevice)
        {
            string appNameDevice = "";
            if (devices != null && devices.Any() && !String.IsNullOrEmpty(connectDevice))
            {
                try
                {
                    switch (connMode)
                    {
                        // In serial mode the first discovered device is used, whatever
                        // connectDevice holds.
                        case ConnMode.Serial:
                            if (devices.Any())
                            {
                                appNameDevice = devices[0].appName;
                            }
                            else
                            {
                                return true;
                            }
                            break;

                        case ConnMode.TCP:
                            // For TCP, connectDevice is split at the first colon, and the part
                            // before it must match a device's ip exactly.
                            string connectIP = connectDevice.Split(':')[0];
                            // If no device matches, appNameDevice keeps its initial value when it
                            // reaches the licence check. Connection modes other than Serial and
                            // TCP leave it unchanged as well.
                            DiscoveredDevice foundDevice = devices.FirstOrDefault(x => x.ip == connectIP);
                            if (foundDevice != null)
                            {
                                appNameDevice = foundDevice.appName;
                            }
                            break;
                    }

                    return JalvirixLicense.CheckDeviceAppname(this.CompatibilityID, appNameDevice);
                }
                catch (Exception ex)
                {
                    // An exception is logged and the method then returns true.
                    JalvirixLog.WriteError(ex);
                }
            }
            return true;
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

        public virtual bool IsEnabledObject(int objectId)
        {
            return true;
        }

        /// <summary>
        /// When this returns false, CheckConversionRowIntegrity skips the conversion column.
        /// </summary>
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
            return true;
        }

        public abstract int GetActiveSignals();

        public abstract int GetMaxSignals();

        public abstract void UpdateProjectLicense(string appLicense);

        /// <summary>
        /// Update header conversion list, DON'T update widget conversion index.
        /// They can be a widget that doesn't related the header (mapping instead of conversion).
        /// </summary>
        public abstract void UpdateConversionIndexes();

        public virtual Protocols.InternalProtocol GetInternalProtocol()
        {
            return this.mInternal;
        }

        public abstract bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject checkError, out string errorMessage);

        public virtual bool ChangedIPDetected(string ip)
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

        internal virtual bool CheckLowLimitations(DiscoveredDevice connectedDevice, ref String message)
        {
            return false;
        }

        public virtual bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            return true;
        }

        public virtual bool VisibleSummaryCol(int index)
        {
            return true;
        }

        public virtual bool NeedRecreateSignals(Version projVersion)
        {
            return false;
        }

        public virtual void RecreateSignals(Version projVersion)
        {
            
        }

        public virtual bool IncludeTableBorder(int objIndex, int lastIndex)
        {
            return false;
        }

        public abstract string CreateAskValueLine(int columnIndex, int objConfigID);

        /// <summary>
        /// Updates All Objects Buffers. No project type overrides it, so here nothing is updated.
        /// </summary>
        public virtual bool UpdateObjectValuesFromXML(XmlDocument projectFile)
        {
            // The base updates nothing and returns false.
            return false;
        }

        internal virtual void AddSpecificExcelWorksheets(XLWorkbook _workBookClosed)
        {
            
        }

        /// <summary>
        /// Handler the constructor attaches to the internal protocol's update event. It re-raises
        /// UpdateSignalsGridView with an empty string as sender and without a null check, so a
        /// subscriber must be attached before the internal protocol raises its event.
        /// </summary>
        private void UpdateSignalsGrid(object sender, EventArgs e)
        {
            this.UpdateSignalsGridView("", e);
        }

        internal virtual bool EnableCustomDGVComboBoxDrawItem(int columnIndex)
        {
            return false;
        }

        internal virtual bool RequireEnableColumns(int columnIndex, out List<int> colsToEnable)
        {
            colsToEnable = new List<int>();
            return false;
        }

        public virtual string GetInternalTabName()
        {
            // Both tab names come from the protocol objects. The diagnostic names below call these
            // virtual methods, so an override here changes them as well.
            return this.mInternal.GetTabName();
        }

        public virtual string GetExternalTabName()
        {
            return this.mExternal.GetTabName();
        }

        public Form GetInternalForm()
        {
            return this.mInternal.GetMyForm();
        }

        public Form GetExternalForm()
        {
            return this.mExternal.GetMyForm();
        }

        public List<DataGridViewColumn> GetInternalColumnHeaders()
        {
            return this.mInternal.GetInternalCols();
        }

        public List<DataGridViewColumn> GetExternalColumnHeaders()
        {
            return this.mExternal.GetExternalCols();
        }

        internal string GetInternalPrefix()
        {
            return this.mInternal.GetPrefix();
        }

        public virtual string GetExternalPrefix()
        {
            return this.mExternal.GetPrefix();
        }

        public virtual string GetDiagnosticInternalName()
        {
            return this.GetInternalTabName();
        }

        public virtual string GetDiagnosticExternalName()
        {
            return this.GetExternalTabName();
        }

        internal virtual bool CreateAndAssignV4Conversions(List<ConversionV4> discoveredConversions)
        {
            return true;
        }

        /// <summary>
        /// True for any ExtraProtocol value other than NOT_DEFINED. ExtraProtocolEnabled is a
        /// separate virtual member and does not read this property.
        /// </summary>
        internal bool ExtraEnabled()
        {
            if (this.ExtraProtocol == Extra_Protocol.NOT_DEFINED)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Routes a grid column to the protocol that owns it. Example: with 4 internal and 6
        /// external columns, column 2 asks mInternal about index 2, column 7 asks mExternal about
        /// index 3, and column 10 or beyond returns false.
        /// </summary>
        public bool SortByNumber(int index)
        {
            if (index < this.mInternal.GetInternalCols().Count)
            {
                if (this.mInternal.SortByNumber(index))
                {
                    return true;
                }
            }
            else if (index >= this.mInternal.GetInternalCols().Count && index < this.mInternal.GetInternalCols().Count + this.mExternal.GetExternalCols().Count)
            {
                // The index is made local to the external block by subtracting the internal column
                // count.
                if (this.mExternal.SortByNumber(index - this.mInternal.GetInternalCols().Count))
                {
                    return true;
                }
            }

            return false;
        }

        public virtual bool UpdateProjectParametersFromXBL(List<XblElement> xblInfo)
        {
            return false;
        }

        public virtual int ModifyObjectsPosition(int index, SignalsMove move)
        {
            return 0;
        }

        /// <summary>
        /// Has the same effect as setting HideDisabledRows directly.
        /// </summary>
        internal void SetHideRows(bool _hideDisabledSignals)
        {
            HideDisabledRows = _hideDisabledSignals;
        }

        public virtual void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
        {
        }

        /// <summary>
        /// Create a num of blank rows starting in a specified index.
        /// </summary>
        /// <param name="count"></param>
        /// <param name="indexRow"></param>
        public virtual void CreateRows(int count, int indexRow = -1)
        {

        }

        public virtual string GetButtonValue(object value, int columnIndex)
        {
            return null;
        }

        /// <summary>
        /// If the protocol manage a separated blank row that is not returned in CreateNewRow.
        /// </summary>
        /// <param name="indexRow"></param>
        /// <returns></returns>
        public virtual DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            // Null means the protocol keeps no separate blank row.
            return null;
        }

        public virtual bool UploadXMLValuesFromXBL(XmlDocument projectFile, List<XblElement> xblInfo, XmlDocument xDoc)
        {
            // The base accepts the XBL data without changing anything and reports success.
            return true;
        }

    }
}
