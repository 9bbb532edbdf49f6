/*
 * Shows diagnostic signal values in a grid inside a docking window, and lets the user edit,
 * refresh and clear them. CreateColumns must run first: it copies the caller's columns into the
 * grid and inserts the protocol's value columns (and a BACnet priority column), fixing the indices
 * in internal_value and external_value. Next, CreateRow adds each row and records its config ID,
 * so that UpdateGridView can find the row when new values arrive. Each update appends an entry to
 * cellArray under cellBackColorMutex; after StartChangeColorThread, one background thread paints
 * the highlight and another later restores the original color. Edited cells are checked in
 * CellValidated and passed on through SendUpdateValue.
 */
using QuameTix.JalvirixUtils;
using QuameTix.Protocols.BAC.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuameTix;
using System.Windows;


using QuameTix.Properties;
using MetroFramework;

namespace QuameTix
{
    public partial class frmDiagnosticSignals : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        /// <summary>
        /// Raised from dgv_signals_CellValidated with the edited text as the sender, not the form;
        /// for a BACnet internal value the text is "value;priority".
        /// </summary>
        public event EventHandler SendUpdateValue;
        Color jalvirixGreen = JalvirixOem.CorporativeColor;
        const int TIME_COLOR_UPDATEVALUE = 1000;

        /// <summary>
        /// Set by CreateColumns. They decide whether a priority column exists and whether an
        /// external value column and cells are created.
        /// </summary>
        public Internal_Protocol _internalProtocol = Internal_Protocol.NOT_DEFINED;
        public External_Protocol _externalProtocol = External_Protocol.NOT_DEFINED;

        /// <summary>
        /// Column indices of the value cells. CreateColumns sets internal_value to _firstCols,
        /// which is 2 for BACnet (column 0, Priority, value) and 1 otherwise; external_value is
        /// always the next column.
        /// </summary>
        int internal_value;
        int external_value;

        /// <summary>
        /// One entry per row added through CreateRow, mapping a signal's config ID to its grid row
        /// index; GetRowIndexFromCfgID searches it.
        /// </summary>
        List<EnabledSignal> signals;

        /// <summary>
        /// Toggled by b_refreshValues_Click and reset by ForceStopRefreshValues; it is public so
        /// code outside the form can read whether a refresh is active.
        /// </summary>
        public bool isUpdating = false;

        /// <summary>
        /// Numbers of caller-supplied internal and external columns; all column index arithmetic in
        /// b_editCols_Click and SaveColumnsConfiguration relies on them.
        /// </summary>
        int internalColsCount;
        int externalColsCount;

        public event EventHandler SendAskingValues;
        public event EventHandler SendSingleAskingValue;
        public event EventHandler<MyEventArgs> UpdateVisibleDiagCols;

        /// <summary>
        /// These are the list objects the caller passed to CreateColumns, not copies;
        /// SaveColumnsConfiguration changes them in place and UpdateVisibleDiagCols hands the same
        /// lists back.
        /// </summary>
        private List<XmlColumn> _internalColumns;
        private List<XmlColumn> _externalColumns;
        private List<XmlColumn> _extraColumns;

        /// <summary>
        /// Created in the constructor but started only by StartChangeColorThread, which also
        /// replaces them with new Thread objects.
        /// </summary>
        Thread changeCellColor;
        Thread restoreCellColor;
        /// <summary>
        /// Thread stop 
        /// </summary>
        private bool _stopChangeColorThread;
        /// <summary>
        /// True when the thread that change the color of cell is running
        /// </summary>
        private bool _updateColorThreadRunning;
        /// <summary>
        /// True when the thread that restore the color of cell is running
        /// </summary>
        private bool _restoreColorThreadRunning;
        /// <summary>
        /// Thread stop 
        /// </summary>
        public bool StopChangeColorThread
        {
            get { return _stopChangeColorThread; }
            // Setting this true ends ThreadChangeColor's loop; ThreadRestoreColor keeps looping
            // until cellArray is also empty.
            set { _stopChangeColorThread = value; }
        }
        /// <summary>
        /// True when the thread that change the color of cell is running
        /// </summary>
        public bool UpdateColorThreadRunning
        {
            get { return _updateColorThreadRunning; }
        }
        /// <summary>
        /// True when the thread that restore the color of cell is running
        /// </summary>
        public bool RestoreColorThreadRunning
        {
            get { return _restoreColorThreadRunning; }
        }

        /// <summary>
        /// Pending cell highlights, written by UpdateGridView and UpdateBACnetPriorityCell and
        /// consumed by the two color threads. Entries move from Updated false to true in
        /// ThreadChangeColor and are removed in ThreadRestoreColor.
        /// </summary>
        List<ChangeCellColorModel> cellArray;

        /// <summary>
        /// Set to true on every enqueue; ThreadChangeColor scans cellArray only while it is true.
        /// </summary>
        private bool flagSetToChange;
        Mutex cellBackColorMutex;

        /// <summary>
        /// Number of leading columns before the internal value column: 2 for BACnet, 1 otherwise,
        /// as returned by CreateInternalValueSettingColumns.
        /// </summary>
        private int _firstCols;

        /// <summary>
        /// The signals list is created before InitializeComponent, and the threads are only
        /// constructed here, not started.
        /// </summary>
        public frmDiagnosticSignals()
        {
            signals = new List<EnabledSignal>();
            InitializeComponent();
            cellArray = new List<ChangeCellColorModel>();
            cellBackColorMutex = new Mutex();
            changeCellColor = new Thread(ThreadChangeColor);
            restoreCellColor = new Thread(ThreadRestoreColor);
        }

        private void frmDiagnosticSignals_Load(object sender, EventArgs e)
        {
            // Sets the tab order once the controls are loaded; the reflection call below then
            // turns on double buffering.
            TabOrderManager TOM = new TabOrderManager(this);
            TOM.SetTabOrder();
            // DoubleBuffered is a protected DataGridView property, so it is set through
            // reflection; this reduces flicker while cells are repainted often.
            dgv_signals.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(dgv_signals, true, null);
            // Runs after InitializeComponent, so the OEM colors and icon replace the designer's
            // values.
            SetOEMResources();
            SetCustomTooltips();
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        /// <summary>
        /// Set the tooltip of the different controls. Cames from resource (errors, languages) or hardcoded
        /// </summary>
        private void SetCustomTooltips()
        {
            // Only the clear button gets a tooltip; its text comes from the resource file.
            tt_signalViewer.SetToolTip(b_clearValues, Properties.Resources.tooltip_diag_clearVals);
        }

        /// <summary>
        /// Set the element of the form with the corporative and OEM resources.
        /// </summary>
        private void SetOEMResources()
        {
            // The panel and selection colors use the OEM corporative color, so the designer's
            // fixed blue is overridden at load.
            panel1.BackColor = JalvirixOem.CorporativeColor;
            dgv_signals.DefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            dgv_signals.RowsDefaultCellStyle.SelectionBackColor = JalvirixOem.CorporativeColor;
            this.Icon = JalvirixOem.Icon;
        }


        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Detaches the form from its container and shows it as a separate top-level window.
            this.Parent = null;
            this.TopLevel = true;
            this.Show();
        }

        private void frmDiagnosticSignals_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rec = ClientRectangle;
            // Width and height shrink by 2 because DrawRectangle covers Width + 1 pixels, so the
            // right and bottom lines fall inside the client area.
            rec.Height = rec.Height - 2;
            rec.Width = rec.Width - 2;
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(10, 108, 20), 1), rec);
        }

        /// <summary>
        /// Builds the grid layout. Caller columns are appended as internal, then external, then
        /// general columns. For BACnet a Priority column is inserted at 1 and the internal value
        /// column at 2. Example for BACnet with 10 internal, 5 external and 2 general columns, and
        /// an external value column: indices 0 internal, 1 Priority, 2 internal value, 3 external
        /// value, 4..12 internal, 13..17 external, 18..19 general.
        /// </summary>
        internal void CreateColumns(List<DataGridViewColumn> colsInternal, List<DataGridViewColumn> colsExternal,
            List<DataGridViewColumn> colsGeneral, List<int> visibleCols,
            Internal_Protocol intName, External_Protocol extName,
            List<XmlColumn> internalCols, List<XmlColumn> externalCols, List<XmlColumn> extraColumns)
        {
            try
            {
                // The protocols must be stored before the column work below, which reads both of
                // them.
                _internalProtocol = intName;
                _externalProtocol = extName;
                internalColsCount = colsInternal.Count;
                externalColsCount = colsExternal.Count;

                _internalColumns = internalCols;
                _externalColumns = externalCols;
                _extraColumns = extraColumns;

                // Clears the old signal map, because the rows recorded in it belong to the
                // previous layout.
                signals.Clear();

                //Clear previous columns (if they exist)
                ClearColumns(this.dgv_signals);

                //Create the internal columns
                foreach (DataGridViewColumn colAux in colsInternal)
                {

                    // A column can belong to only one DataGridView, so a clone is added instead of
                    // the caller's column.
                    DataGridViewColumn auxCol = (DataGridViewColumn)colAux.Clone();
                    auxCol.HeaderText = auxCol.Name;
                    auxCol.ReadOnly = true;
                    auxCol.Visible = false;

                    //try to apply the visible columns option (when an option was selected with the Options menu)
                    if (visibleCols.Contains(colAux.Index))
                    {
                        // Columns whose caller index appears in visibleCols become visible; by
                        // default they start hidden.
                        auxCol.Visible = true;
                    }

                    // A stored XML entry for the same column name overrides visibleCols. For
                    // example, with visibleCols = {3} and an entry for that name with
                    // diagnosticEnabled false, the column ends up hidden.
                    int auxIdx = _internalColumns.FindIndex(x => x.colName == auxCol.Name);
                    if (auxIdx != -1)
                    {
                        auxCol.Visible = _internalColumns[auxIdx].diagnosticEnabled;
                    }

                    // Sorting is disabled so the row order stays fixed; the rowID values kept in
                    // signals are plain row indices.
                    auxCol.SortMode = DataGridViewColumnSortMode.NotSortable;
                    AddColumnInDataGridView(this.dgv_signals, auxCol);
                }

                //Create the external columns
                foreach (DataGridViewColumn colAux in colsExternal)
                {
                    DataGridViewColumn auxCol = (DataGridViewColumn)colAux.Clone();
                    auxCol.HeaderText = auxCol.Name;
                    auxCol.ReadOnly = true;
                    auxCol.Visible = false;

                    //try to apply the visible columns option (when an option was selected with the Options menu)
                    if (visibleCols.Contains(colAux.Index))
                    {
                        auxCol.Visible = true;
                    }

                    int auxIdx = _externalColumns.FindIndex(x => x.colName == auxCol.Name);
                    if (auxIdx != -1)
                    {
                        auxCol.Visible = _externalColumns[auxIdx].diagnosticEnabled;
                    }

                    auxCol.SortMode = DataGridViewColumnSortMode.NotSortable;
                    AddColumnInDataGridView(this.dgv_signals, auxCol);
                }

                //Create the extra columns (if they exist) always hidden
                foreach (DataGridViewColumn colAux in colsGeneral)
                {
                    // General columns are always added hidden; SaveColumnsConfiguration later
                    // records them in _extraColumns.
                    DataGridViewColumn auxCol = (DataGridViewColumn)colAux.Clone();
                    auxCol.HeaderText = auxCol.Name;
                    auxCol.ReadOnly = true;
                    auxCol.Visible = false;
                    auxCol.SortMode = DataGridViewColumnSortMode.NotSortable;
                    AddColumnInDataGridView(this.dgv_signals, auxCol);
                }

                //Create first internal data (protocol values and priority), depending of the protocol the value will be different
                _firstCols = CreateInternalValueSettingColumns(_internalProtocol);

                // The value column indices follow from _firstCols: BACnet gives 2 and 3, any other
                // protocol 1 and 2.
                internal_value = _firstCols;
                external_value = _firstCols + 1;

                //Create internal value cell
                DataGridViewCell tblCell = new DataGridViewTextBoxCell();
                // Editable text column for internal values, right-aligned. Its context menu offers
                // a single-cell refresh through refreshToolStripMenuItem_Click.
                DataGridViewColumn internalValueCol = new DataGridViewColumn();
                internalValueCol.Name = ProtocolUtils.GetProtocolShortName(_internalProtocol);
                internalValueCol.ReadOnly = false;
                internalValueCol.Width = 90;
                internalValueCol.SortMode = DataGridViewColumnSortMode.NotSortable;
                internalValueCol.Visible = true;
                internalValueCol.CellTemplate = tblCell;
                internalValueCol.ContextMenuStrip = cm_update;
                internalValueCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                // Inserted, not appended, so it sits just after column 0 (and after Priority for
                // BACnet).
                AddColumnInDataGridView(this.dgv_signals, internalValueCol, _firstCols);

                //Create external value cell
                if (_externalProtocol != External_Protocol.DUMMY && _externalProtocol != External_Protocol.MBSROUTER)
                {
                    // Made only when the external protocol is neither DUMMY nor MBSROUTER;
                    // CreateRow and ClearValues test the same condition, so cells and columns stay
                    // aligned.
                    DataGridViewColumn externalValueCol = new DataGridViewColumn();
                    externalValueCol.Name = ProtocolUtils.GetProtocolShortName(_externalProtocol);
                    externalValueCol.ReadOnly = false;
                    externalValueCol.Width = 90;
                    externalValueCol.SortMode = DataGridViewColumnSortMode.NotSortable;
                    externalValueCol.Visible = true;
                    externalValueCol.CellTemplate = tblCell;
                    externalValueCol.ContextMenuStrip = cm_update;
                    externalValueCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    AddColumnInDataGridView(this.dgv_signals, externalValueCol, _firstCols + 1);
                }

                // Writes the visibility just chosen back into the XML lists and adds entries for
                // names not yet listed.
                SaveColumnsConfiguration();

                // The trailing false in the event data separates this initial build from the user
                // edit in b_editCols_Click, which sends true.
                if (UpdateVisibleDiagCols != null)
                {
                    UpdateVisibleDiagCols(this, new MyEventArgs(new Object[] { _internalColumns, _externalColumns, _extraColumns, false }));
                }



            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so the grid can be left half built.
                JalvirixLog.WriteError(ex);
            }
        }
        //Depending of the protocol the number and type of columns will be different
        private int CreateInternalValueSettingColumns(Internal_Protocol intProtocol)
        {
            // BACnet inserts the Priority column and returns 2. Every other protocol adds nothing
            // and returns 1. The result becomes _firstCols.
            switch (intProtocol)
            {
                case Internal_Protocol.BACNET:
                    {
                        CreatePriorityColumn();
                        return FirstColsCount(intProtocol);
                    }
                default:
                    {
                        return 1;
                    }
            }
        }
        //Recount the number of columns updated after create the especifics cols
        private int FirstColsCount(Internal_Protocol intProtocol, External_Protocol extProtocol = External_Protocol.DUMMY)
        {
            // Returns how many columns come before the value columns. External protocol defaults
            // to DUMMY, so only MBSROUTER overrides it. Examples: BACnet/DUMMY gives 2,
            // BACNETROUTER gives 0, any other/MBSROUTER gives 0, other/DUMMY gives 1.
            int ret = 0;
            switch (intProtocol)
            {
                case Internal_Protocol.BACNET:
                    {
                        ret = 2;
                        break;
                    }
                case Internal_Protocol.BACNETROUTER:
                    {
                        ret = 0;
                        break;
                    }
                default:
                    {
                        ret = 1;
                        break;
                    }
            }
            if (extProtocol == External_Protocol.MBSROUTER)
            {
                ret = 0;
            }
            return ret;
        }

        //If the protocol has priority, create the column
        private void CreatePriorityColumn()
        {
            // Combo cells let the user pick a priority. The column goes in at index 1, before the
            // internal value column, which is inserted later at 2.
            DataGridViewCell combo = new DataGridViewComboBoxCell();
            DataGridViewColumn priorityCol = new DataGridViewColumn();
            priorityCol.Name = "Priority";
            priorityCol.ReadOnly = false;
            priorityCol.Width = 60;
            priorityCol.SortMode = DataGridViewColumnSortMode.NotSortable;
            priorityCol.Visible = true;
            priorityCol.CellTemplate = combo;
            priorityCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            AddColumnInDataGridView(this.dgv_signals, priorityCol, 1);
        }


        /// <summary>
        /// Adds one signal row; CreateColumns must already have run. The row arrives without the
        /// value cells. This method inserts them at the positions of the value columns (after
        /// BACnet's priority cell), colors them, then appends the row to the grid.
        /// </summary>
        internal void CreateRow(DataGridViewRow aux,
            bool internalEnabled, bool externalEnabled,
            bool markBorder,
            string internalTooltip = null, string externalTooltip = null)
        {
            EnabledSignal s = new EnabledSignal();
            // The first cell holds a one-based ID and configID is zero-based: a value of 5 gives
            // configID 4.
            s.configID = Convert.ToInt32(aux.Cells[0].Value) - 1;
            // The row count before the add is the index this row will get; with 3 rows present,
            // rowID is 3.
            s.rowID = dgv_signals.Rows.Count;
            signals.Add(s);

            // BACnet inserts its priority cell first and returns 2; otherwise 1. This is where the
            // internal value cell goes.
            int posCell = AddSpecificInternalCells(aux, internalEnabled);

            DataGridViewCell blankCell = new DataGridViewTextBoxCell();
            blankCell.Style.BackColor = Color.White;
            // Each new cell is inserted before its style and ReadOnly are set; a disabled signal
            // gets a grey, read-only cell.
            aux.Cells.Insert(posCell, blankCell);
            if (!internalEnabled)/* If the signal is not activated the cell has to be grey and disabled */
            {
                blankCell.Style.BackColor = Color.LightGray;
            }
            // Read-only value cells cannot be edited, so CellValidated never sends updates for
            // disabled signals.
            blankCell.ReadOnly = !internalEnabled;

            //Set internal tooltip if message is not null
            if (internalTooltip != null)
            {
                blankCell.ToolTipText = internalTooltip;
            }

            //If we have a external protocol enabled, we must create the cell
            if (_externalProtocol != External_Protocol.DUMMY && _externalProtocol != External_Protocol.MBSROUTER)
            {
                // A separate cell object is made for the external value; it goes right after the
                // internal one, matching external_value.
                blankCell = new DataGridViewTextBoxCell();
                blankCell.Style.BackColor = Color.White;
                aux.Cells.Insert(posCell + 1, blankCell);
                if (!externalEnabled)/* If the signal is not activated the cell has to be grey and disabled */
                {
                    blankCell.Style.BackColor = Color.LightGray;
                }
                blankCell.ReadOnly = !externalEnabled;

                //Set external tooltip if message is not null
                if (externalTooltip != null)
                {
                    blankCell.ToolTipText = externalTooltip;
                }
            }


            // Skipped for the first row, since there is no earlier row to style.
            if (dgv_signals.Rows.Count > 0)
            {


                // The current last row, added on the previous call, not the row being added.
                DataGridViewRow auxRow = dgv_signals.Rows[dgv_signals.Rows.Count - 1];
                if (markBorder)
                {
                    // The border goes on the bottom of the previous row, because SetCellBorder
                    // always works on the last row in the grid.
                    for (int i = 0; i < auxRow.Cells.Count; i++)
                    {
                        // Each cell is wrapped on its own, so one cell that fails to convert does
                        // not stop the others.
                        try
                        {
                            this.SetCellBorder(this.dgv_signals, i, true);
                        }
                        catch (Exception ex)
                        {
                            JalvirixLog.WriteError(ex);
                        }


                    }
                }


                // The last row is darkened when its index is odd; each row gets this shading once,
                // when the next row is added.
                if (auxRow.Index % 2 != 0)
                {

                    for (int i = 0; i < auxRow.Cells.Count; i++)
                    {
                        if (auxRow.Cells[i].Style.BackColor != Color.LightGray)
                        {
                            // GetDarkColor with 0.95 darkens the cell color, so white cells become
                            // slightly grey. Grey cells of disabled signals keep their color.
                            auxRow.Cells[i].Style.BackColor = JalvirixColors.GetDarkColor(auxRow.Cells[i].Style.BackColor, 0.95f);
                        }
                    }

                }

            }
            //Agraega una fila al DataGridView el cual ya tiene establecidas las columnas nomás
            AddRowInDataGridView(this.dgv_signals, aux);
        }

        /// <summary>
        /// Returns the position of the internal value cell in the row. It must match
        /// internal_value: 2 with the BACnet priority cell, 1 otherwise.
        /// </summary>
        private int AddSpecificInternalCells(DataGridViewRow aux, bool internalEnabled)
        {
            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    InternalBacNet.AddPriorityCell(aux, internalEnabled);
                    return 2;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Writes a value received for a signal into its row. protocolID 0 targets the internal
        /// value column; anything else targets the external one. Each changed cell not already
        /// showing BACK_CELL_UPDATE is queued for a highlight in cellArray.
        /// </summary>
        internal void UpdateGridView(Int32 protocolID, int cfgID,
            double value, bool needConvertCgfID, int priority = -1)
        {
            try
            {
                // With needConvertCgfID false, cfgID is already the row index.
                int id = cfgID;
                if (needConvertCgfID)
                    id = GetRowIndexFromCfgID(protocolID, cfgID);

                // -1 means the signal has no row, so nothing is written.
                if (id == -1)
                    return;

                if (protocolID == 0)
                {
                    // Out-of-range indices are skipped, but the priority and highlight steps below
                    // still check the index on their own.
                    if (id < this.dgv_signals.Rows.Count)
                    {
                        /// No all value from the system are numeric, some are infinity, so if not, must be set the special messages
                        /// that mean max value or min value.
                        if (value == Double.PositiveInfinity)
                        {
                            this.dgv_signals.Rows[id].Cells[internal_value].Value = "∞";
                        }
                        else if (value == Double.NegativeInfinity)
                        {
                            this.dgv_signals.Rows[id].Cells[internal_value].Value = "-∞";
                        }
                        else
                        {
                            // Finite values are narrowed to float, so 21.123456789 is stored as
                            // about 21.12346.
                            this.dgv_signals.Rows[id].Cells[internal_value].Value = Convert.ToSingle(value);
                        }

                    }
                    // For BACnet a priority of -1 means no priority was supplied, so the priority
                    // cell is left unchanged.
                    if (_internalProtocol == Internal_Protocol.BACNET && priority != -1)
                        UpdateBACnetPriorityCell(id, priority);

                    // The highlight is not queued again when the cell already has the update
                    // color.
                    if (id < this.dgv_signals.Rows.Count && this.dgv_signals.Rows[id].Cells[internal_value].Style.BackColor != JalvirixColors.BACK_CELL_UPDATE)
                    {
                        ChangeCellColorModel dato = new ChangeCellColorModel();
                        dato.Updated = false;
                        dato.ColIndex = internal_value;
                        dato.RowIndex = id;
                        // The color before the highlight is saved so ThreadRestoreColor can put it
                        // back.
                        dato.OriginalColor = dgv_signals[dato.ColIndex, dato.RowIndex].Style.BackColor;
                        // cellArray is shared with the color threads, so the add happens inside
                        // the mutex.
                        cellBackColorMutex.WaitOne();
                        flagSetToChange = true;
                        cellArray.Add(dato);
                        cellBackColorMutex.ReleaseMutex();
                    }
                }
                else
                {
                    // The external branch writes the value through Convert.ToSingle without the
                    // infinity text used for internal values.
                    if (id < this.dgv_signals.Rows.Count)
                    {
                        this.dgv_signals.Rows[id].Cells[external_value].Value = Convert.ToSingle(value);
                        if (this.dgv_signals.Rows[id].Cells[external_value].Style.BackColor != JalvirixColors.BACK_CELL_UPDATE)
                        {
                            ChangeCellColorModel dato = new ChangeCellColorModel();
                            dato.Updated = false;
                            dato.ColIndex = external_value;
                            dato.RowIndex = id;
                            dato.OriginalColor = dgv_signals[dato.ColIndex, dato.RowIndex].Style.BackColor;
                            cellBackColorMutex.WaitOne();
                            flagSetToChange = true;
                            cellArray.Add(dato);
                            cellBackColorMutex.ReleaseMutex();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
        }


        /// <summary>
        /// Maps a config ID to a grid row. When the external protocol's underlying value is 0 and
        /// the value comes from protocol 1, the ID is taken as the row index unchanged; -1 stays
        /// -1. Otherwise the row comes from the signals entry with that configID.
        /// </summary>
        private int GetRowIndexFromCfgID(int protocolID, int cfgID)
        {
            if ((int)_externalProtocol == 0 && protocolID == 1)
            {
                return cfgID;
            }
            else
            {
                if (cfgID == -1)/**If no id, no config */
                {
                    return -1;
                }
                else
                {
                    return signals.Find(x => x.configID == cfgID).rowID;
                }
            }

        }

        /// <summary>
        /// Because a handler is attached, the DataGridView does not show its default error dialog;
        /// the errors are dropped.
        /// </summary>
        private void dgv_signals_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        /// <summary>
        /// A right-click moves focus into the grid before the value column's context menu opens.
        /// </summary>
        private void dgv_signals_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                dgv_signals.Focus();
            }
        }

        /// <summary>
        /// Handles a user edit of a value cell. Combo (priority) cells are ignored. A comma decimal
        /// separator becomes a dot, and BACnet internal values get the priority from the column
        /// just to the left. Valid input is raised through SendUpdateValue; non-numeric input is
        /// rejected and the cell cleared.
        /// </summary>
        private void dgv_signals_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (dgv_signals[e.ColumnIndex, e.RowIndex].IsInEditMode) /* only for editable cells*/
            {

                // Priority combo cells are only read when their value cell is sent, so their own
                // edits send nothing.
                if (dgv_signals.Columns[e.ColumnIndex].CellType == typeof(DataGridViewComboBoxCell))
                {
                    //Do not process for combo cell
                    return;
                }

                // The delegate is copied to a local before use.
                EventHandler auxEv = SendUpdateValue;


                string value = "";
                if (dgv_signals.Rows[e.RowIndex].Cells[e.ColumnIndex].EditedFormattedValue != null)
                {
                    value = dgv_signals.Rows[e.RowIndex].Cells[e.ColumnIndex].EditedFormattedValue.ToString();
                }



                // "12,5" becomes "12.5" before parsing and sending.
                value = value.Replace(",", ".");

                // For BACnet, NULL, null or empty releases the value at the chosen priority: with
                // priority 8, an empty cell sends ";8".
                if (_internalProtocol == Internal_Protocol.BACNET)
                {
                    if (e.ColumnIndex == internal_value)
                    {
                        if (value == "NULL" || value == "null" || value == "")
                        {
                            auxEv(value + ";" + dgv_signals[e.ColumnIndex - 1, e.RowIndex].Value, e);
                            return;
                        }
                    }
                }

                /* Specific for BACnet, with priority and null values*/
                if (_internalProtocol == Internal_Protocol.BACNET)
                {
                    // "RD" is the text UpdateBACnetPriorityCell shows for priority 0; a value
                    // cannot be written there, so the user is told and sent back to the priority
                    // cell.
                    if (e.ColumnIndex == internal_value)
                    {
                        if (dgv_signals[e.ColumnIndex - 1, e.RowIndex].Value != null && dgv_signals[e.ColumnIndex - 1, e.RowIndex].Value.ToString() == "RD")
                        {
                            MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_bac_priority,
                                             "", MessageBoxButtons.OK, MessageBoxIcon.Information);

                            // The current cell is changed through BeginInvoke so the move happens
                            // after this validation event has finished.
                            this.BeginInvoke(new MethodInvoker(delegate
                            {
                                dgv_signals.CurrentCell = dgv_signals[e.ColumnIndex - 1, e.RowIndex];
                            }));

                            return;
                        }
                    }
                }


                float auxValue;

                // TryParse uses the current culture, and only text that parses is sent.
                if (float.TryParse(value, out auxValue))
                {
                    if (_internalProtocol == Internal_Protocol.BACNET && e.ColumnIndex == internal_value)
                    {
                        // The BACnet internal value is sent with its priority, e.g. "12.5;8"; any
                        // other cell sends just "12.5".
                        auxEv(value + ";" + dgv_signals[e.ColumnIndex - 1, e.RowIndex].Value, e);
                    }
                    else
                    {
                        auxEv(value, e);
                    }
                }
                else
                {
                    MetroMessageBox.Show(TopLevelControl, Properties.Resources.message_numericValue,
                                         "", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // Rejected input is cleared instead of being left in the cell.
                    this.dgv_signals.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "";
                }

            }
        }

        private void frmDiagnosticSignals_MouseMove(object sender, MouseEventArgs e)
        {
            // Brings the form to the front whenever the mouse moves over it.
            this.BringToFront();
        }

        internal void SetNotUpdating()
        {
            // Only the button caption changes, through the marshalled SetText; isUpdating is left
            // as it is.
            SetText(b_refreshValues, "Refresh");
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Raises SendSingleAskingValue once per selected cell, with the cell as sender; cells
            // still being edited are skipped.
            foreach (DataGridViewCell dgvc in dgv_signals.SelectedCells)
            {
                if (!dgvc.IsInEditMode)
                {
                    SendSingleAskingValue(dgvc, e);
                }
            }
        }

        internal void DisableButtons()
        {
            // Keeps the current back color and visibility and disables only the refresh button,
            // marshalled to the UI thread when needed.
            SetControlProperties(b_refreshValues, b_refreshValues.BackColor, false, true);
        }

        internal void EnableButtons()
        {
            SetControlProperties(b_refreshValues, b_refreshValues.BackColor, true, true);

        }
        /// <summary>
        /// Button to clear signal values in diagnostic
        /// </summary>
        void b_clearValues_Click(object sender, EventArgs e)
        {
            ClearValues();
        }

        /// <summary>
        /// Blanks every value cell through BeginInvoke, so it may be called from any thread and
        /// returns before the cells are cleared.
        /// </summary>
        internal void ClearValues()
        {
            this.BeginInvoke(new MethodInvoker(delegate
            {
                foreach (DataGridViewRow row in this.dgv_signals.Rows)
                {
                    row.Cells[internal_value].Value = "";
                    if (_externalProtocol != External_Protocol.DUMMY && _externalProtocol != External_Protocol.MBSROUTER)
                        row.Cells[external_value].Value = "";
                }
            }));
        }


        /// <summary>
        /// Opens the column dialog and applies its visibility choices. The grid columns are split
        /// into three common columns, the remaining internal columns and the external columns,
        /// shifted past the inserted value columns. Afterwards the choices are saved and
        /// UpdateVisibleDiagCols is raised with true.
        /// </summary>
        private void b_editCols_Click(object sender, EventArgs e)
        {
            List<DataGridViewColumn> cols = new List<DataGridViewColumn>();
            List<DataGridViewColumn> colsEx = new List<DataGridViewColumn>();

            List<DataGridViewColumn> colsCommon = new List<DataGridViewColumn>();

            // Offset of the caller's internal columns after the inserted ones: BACnet with a
            // non-MBSROUTER external protocol gives 2 + 1 = 3.
            int _firstColCount = FirstColsCount(_internalProtocol, _externalProtocol) + 1;

            // With offset 3, the common columns are 0, 4 and 5: the first three internal columns,
            // with Priority and the value columns in between.
            colsCommon.Add(dgv_signals.Columns[0]);
            colsCommon.Add(dgv_signals.Columns[_firstColCount + 1]);
            colsCommon.Add(dgv_signals.Columns[_firstColCount + 2]);

            // With offset 3 and 10 internal columns, this takes columns 6..12, i.e.
            // internalColsCount - 3 = 7 columns.
            for (int i = _firstColCount + 3; i < internalColsCount + _firstColCount; i++)
            {
                cols.Add(dgv_signals.Columns[i]);
            }

            // With offset 3, 10 internal and 5 external columns, this takes columns 13..17.
            for (int k = internalColsCount + _firstColCount; k < internalColsCount + externalColsCount + _firstColCount; k++)
            {
                colsEx.Add(dgv_signals.Columns[k]);

            }


            // The modal dialog gets copies of the column lists together with the protocol names
            // and their selectable indices.
            frmSignalsConfiguration f = new frmSignalsConfiguration(colsCommon, cols, colsEx,
                ProtocolUtils.GetProtocolName(_internalProtocol), ProtocolUtils.GetProtocolName(_externalProtocol),
                 ProtocolUtils.GetInternalIdxSelectables(_internalProtocol), ProtocolUtils.GetExternalIdxSelectables(_externalProtocol),
                false);
            f.StartPosition = FormStartPosition.CenterParent;
            f.ShowDialog();

            // Cancel leaves the grid and the XML lists unchanged.
            if (f.DialogResult == DialogResult.OK)
            {
                //Columns properly sorted
                dgv_signals.Columns[0].Visible = f.commonCols[0].Visible;
                // The dialog lists come back in the order they were passed, so index 1 and 2 map
                // back to offset + 1 and offset + 2.
                dgv_signals.Columns[_firstColCount + 1].Visible = f.commonCols[1].Visible;
                dgv_signals.Columns[_firstColCount + 2].Visible = f.commonCols[2].Visible;

                // Internal entry i maps to grid column i + 3 + offset, the reverse of the
                // collection loop above.
                for (int i = 0; i < internalColsCount - 3; i++)
                {

                    if (f.internalCols[i].Visible)
                    {
                        dgv_signals.Columns[i + 3 + _firstColCount].Visible = true;
                    }
                    else
                    {
                        dgv_signals.Columns[i + 3 + _firstColCount].Visible = false;
                    }
                }
                // External entry j maps to grid column internalColsCount + j + offset.
                for (int j = 0; j < externalColsCount; j++)
                {
                    if (f.externalCols[j].Visible)
                    {
                        dgv_signals.Columns[internalColsCount + j + _firstColCount].Visible = true;
                    }
                    else
                    {
                        dgv_signals.Columns[internalColsCount + j + _firstColCount].Visible = false;
                    }
                }
                // The new visibility is saved before the event is raised, so handlers receive the
                // updated lists.
                SaveColumnsConfiguration();

                if (UpdateVisibleDiagCols != null)
                {
                    UpdateVisibleDiagCols(this, new MyEventArgs(new Object[] { _internalColumns, _externalColumns, _extraColumns, true }));
                }
            }

        }

        /// <summary>
        /// Copies the current column visibility into the internal, external and extra XML lists by
        /// column name. Columns found in a list are updated, and new names are appended. The value
        /// and priority columns, index 1 through _firstCols + 1, are skipped, while column 0 is
        /// always included.
        /// </summary>
        private void SaveColumnsConfiguration()
        {
            // BACnet example with 10 internal, 5 external and 2 general columns, plus the external
            // value column: columns 0 and 4..12 go to internal, 13..17 to external, 18..19 to
            // extra, and 1..3 are skipped.
            foreach (DataGridViewColumn col in this.dgv_signals.Columns)
            {
                if (col.Index == 0 || col.Index >= _firstCols + 2)
                {
                    if (col.Index < internalColsCount + _firstCols + 1)
                    {

                        int auxIdx = _internalColumns.FindIndex(x => x.colName == col.Name);

                        if (auxIdx != -1)
                        {
                            // The entry is read into a local, changed and written back at the same
                            // index, so the change stays in the list whether XmlColumn is a struct
                            // or a class.
                            XmlColumn aux = _internalColumns[auxIdx];
                            aux.diagnosticEnabled = col.Visible;
                            _internalColumns[auxIdx] = aux;
                        }
                        else
                        {
                            XmlColumn aux = new XmlColumn();
                            aux.colName = col.Name;
                            aux.diagnosticEnabled = col.Visible;
                            _internalColumns.Add(aux);
                        }

                    }
                    else if (col.Index >= internalColsCount + _firstCols + 1 && col.Index < internalColsCount + externalColsCount + _firstCols + 1)
                    {

                        int auxIdx = _externalColumns.FindIndex(x => x.colName == col.Name);

                        if (auxIdx != -1)
                        {
                            XmlColumn aux = _externalColumns[auxIdx];
                            aux.diagnosticEnabled = col.Visible;
                            _externalColumns[auxIdx] = aux;
                        }
                        else
                        {
                            XmlColumn aux = new XmlColumn();
                            aux.colName = col.Name;
                            aux.diagnosticEnabled = col.Visible;
                            _externalColumns.Add(aux);
                        }


                    }
                    else
                    {
                        int auxIdx = _extraColumns.FindIndex(x => x.colName == col.Name);
                        if (auxIdx != -1)
                        {
                            XmlColumn aux = _extraColumns[auxIdx];
                            aux.diagnosticEnabled = col.Visible;
                            _extraColumns[auxIdx] = aux;
                        }
                        else
                        {
                            XmlColumn aux = new XmlColumn();
                            aux.colName = col.Name;
                            aux.diagnosticEnabled = col.Visible;
                            _extraColumns.Add(aux);
                        }
                    }
                }
            }
        }




        /// <summary>
        /// The priority cell is the column just left of internal_value. Priority 0 is shown as
        /// "RD", any other number as its digits. The cell is then queued for a highlight like a
        /// value cell.
        /// </summary>
        private void UpdateBACnetPriorityCell(int id, int priority)
        {
            if (priority == 0)
            {
                dgv_signals.Rows[id].Cells[internal_value - 1].Value = "RD";
            }
            else
            {
                dgv_signals.Rows[id].Cells[internal_value - 1].Value = priority.ToString();
            }
            if (this.dgv_signals.Rows[id].Cells[internal_value - 1].Style.BackColor != JalvirixColors.BACK_CELL_UPDATE)
            {
                ChangeCellColorModel dato = new ChangeCellColorModel();
                dato.Updated = false;
                dato.ColIndex = internal_value - 1;
                dato.RowIndex = id;
                dato.OriginalColor = dgv_signals[dato.ColIndex, dato.RowIndex].Style.BackColor;
                cellBackColorMutex.WaitOne();
                flagSetToChange = true;
                cellArray.Add(dato);
                cellBackColorMutex.ReleaseMutex();
            }
        }

        /*INVOCACIONES CON MULTITHREAD*/

        #region ControlsInvocation


        private delegate void UpdateControlCallback(Control tb);
        /// <summary>
        /// Delegate types used by the methods below to call themselves again on the UI thread
        /// through Invoke.
        /// </summary>
        private delegate void SetTextCallback(Control ctrl, string text);
        private delegate void SetControlPropertiesCallback(Control ctrl, Color backColor, bool enabled, bool visible);
        private delegate void SetCellBorderCallback(DataGridView dgv, int cellIndex, bool setBorder);
        private delegate void AddColumnInDataGridViewCallback(DataGridView dgv, DataGridViewColumn dgvCol, int index = -1);
        private delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);
        private delegate void ClearRowsCallback(DataGridView dgv);
        private delegate void ClearColumnsCallback(DataGridView dgv);

        /// <summary>
        /// Replaces one cell of the grid's last row with a marked copy that keeps its value, style
        /// and tooltip, and sets an outset bottom border when setBorder is true. Read-only combo
        /// cells fall through to the plain marked cell branch.
        /// </summary>
        private void SetCellBorder(DataGridView dgv, int cellIndex, bool setBorder)
        {
            if (dgv.InvokeRequired)
            {
                SetCellBorderCallback d = new SetCellBorderCallback(SetCellBorder);
                this.Invoke(d, new object[] { dgv, cellIndex, setBorder });
            }
            else
            {
                // Always the last row, not one given by index; CreateRow calls this before adding
                // the new row.
                DataGridViewRow dgvr = dgv_signals.Rows[dgv_signals.Rows.Count - 1];
                // An editable combo cell gets a marked combo copy made from the original, so its
                // items and editing stay available.
                if (dgvr.Cells[cellIndex] is DataGridViewComboBoxCell && !dgvr.Cells[cellIndex].ReadOnly)
                {
                    //Cell combo
                    DataGridViewComboBoxCell comboCell = (DataGridViewComboBoxCell)dgvr.Cells[cellIndex];
                    MarkDataGridViewComboBoxCell markcop = new MarkDataGridViewComboBoxCell(comboCell);
                    dgvr.Cells[cellIndex] = markcop;
                    if (dgvr.Cells.Count > dgv.ColumnCount) dgvr.Cells.RemoveAt(cellIndex + 1); // Mono's indexer inserts the cell instead of replacing it
                    markcop.ReadOnly = dgvr.Cells[cellIndex].ReadOnly;
                    if (setBorder)
                    {
                        markcop.AdvancedBorderStyle.Bottom = DataGridViewAdvancedCellBorderStyle.Outset;

                    }
                    markcop.ToolTipText = comboCell.ToolTipText;

                    return;
                }

                // Check-box cells get a marked check-box cell so they still draw as check boxes.
                if (dgvr.Cells[cellIndex] is DataGridViewCheckBoxCell)
                {
                    MarkDataGridViewCheckBoxCell markCell = new MarkDataGridViewCheckBoxCell();
                    markCell.Value = dgvr.Cells[cellIndex].Value;
                    markCell.Style = dgvr.Cells[cellIndex].Style;
                    markCell.ToolTipText = dgvr.Cells[cellIndex].ToolTipText;
                    dgvr.Cells[cellIndex] = markCell;
                    if (dgvr.Cells.Count > dgv.ColumnCount) dgvr.Cells.RemoveAt(cellIndex + 1); // Mono's indexer inserts the cell instead of replacing it
                    if (setBorder)
                    {
                        markCell.AdvancedBorderStyle.Bottom = DataGridViewAdvancedCellBorderStyle.Outset;
                    }
                }
                else
                {
                    // Any other cell becomes a MarkDataGridViewCell copying value, style and
                    // tooltip.
                    MarkDataGridViewCell markCell = new MarkDataGridViewCell();
                    markCell.Value = dgvr.Cells[cellIndex].Value;
                    markCell.Style = dgvr.Cells[cellIndex].Style;
                    markCell.ToolTipText = dgvr.Cells[cellIndex].ToolTipText;
                    dgvr.Cells[cellIndex] = markCell;
                    if (dgvr.Cells.Count > dgv.ColumnCount) dgvr.Cells.RemoveAt(cellIndex + 1); // Mono's indexer inserts the cell instead of replacing it
                    if (setBorder)
                    {
                        markCell.AdvancedBorderStyle.Bottom = DataGridViewAdvancedCellBorderStyle.Outset;

                    }
                }


            }
        }
        /// <summary>
        /// Like the other helpers here, calls itself through the form's synchronous Invoke when
        /// needed, so the caller waits until the UI thread has applied the change.
        /// </summary>
        private void SetText(Control ctrl, string text)
        {
            if (ctrl.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetText);
                this.Invoke(d, new object[] { ctrl, text });
            }
            else
            {
                ctrl.Text = text;
            }
        }
        /// <summary>
        /// All three properties are set at once; the callers keep the current back color and change
        /// only Enabled or Visible.
        /// </summary>
        private void SetControlProperties(Control ctrl, Color backColor, bool enabled, bool visible)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlPropertiesCallback d = new SetControlPropertiesCallback(SetControlProperties);
                this.Invoke(d, new object[] { ctrl, backColor, enabled, visible });
            }
            else
            {
                ctrl.BackColor = backColor;
                ctrl.Enabled = enabled;
                ctrl.Visible = visible;
            }
        }


        /// <summary>
        /// Removes every row from the grid on the UI thread; the signals list is left unchanged.
        /// </summary>
        public void ClearRows(DataGridView dgv)
        {
            if (dgv.InvokeRequired)
            {
                ClearRowsCallback d = new ClearRowsCallback(ClearRows);
                this.Invoke(d, new object[] { dgv });
            }
            else
            {
                dgv.Rows.Clear();
            }
        }
        public void ClearColumns(DataGridView dgv)
        {
            if (dgv.InvokeRequired)
            {
                ClearColumnsCallback d = new ClearColumnsCallback(ClearColumns);
                this.Invoke(d, new object[] { dgv });
            }
            else
            {
                dgv.Columns.Clear();
            }
        }

        /// <summary>
        /// index -1 appends; any other value inserts at that position and shifts later columns
        /// right, which is how CreateColumns places the value and priority columns.
        /// </summary>
        public void AddColumnInDataGridView(DataGridView dgv, DataGridViewColumn dgvCol, int index = -1)
        {
            if (dgv.InvokeRequired)
            {
                AddColumnInDataGridViewCallback d = new AddColumnInDataGridViewCallback(AddColumnInDataGridView);
                this.Invoke(d, new object[] { dgv, dgvCol, index });
            }
            else
            {
                if (index == -1)
                {
                    dgv.Columns.Add(dgvCol);
                }
                else
                {
                    dgv.Columns.Insert(index, dgvCol);
                }

            }
        }
        /// <summary>
        /// Appends the prepared row to the grid, on the UI thread if needed.
        /// </summary>
        public void AddRowInDataGridView(DataGridView dgv, DataGridViewRow dgvRow)
        {
            if (dgv.InvokeRequired)
            {
                AddRowInDataGridViewCallback d = new AddRowInDataGridViewCallback(AddRowInDataGridView);
                this.Invoke(d, new object[] { dgv, dgvRow });
            }
            else
            {
                dgv.Rows.Add(dgvRow);
            }
        }
        /// <summary>
        /// Forces an immediate repaint of the control's invalid areas on the UI thread.
        /// </summary>
        void UpdateControl(Control ctrl)
        {
            if (ctrl.InvokeRequired)
            {
                UpdateControlCallback d = new UpdateControlCallback(UpdateControl);
                this.Invoke(d, new object[] { ctrl });
            }
            else
            {
                ctrl.Update();
            }
        }

        #endregion

        /// <summary>
        /// Shows or hides the grid, keeping its background color and leaving it enabled.
        /// </summary>
        internal void SetDataGridVisible(bool visible)
        {
            SetControlProperties(dgv_signals, dgv_signals.BackgroundColor, true, visible);
        }

        /// <summary>
        /// Toggles a refresh. Starting sets isUpdating and raises SendAskingValues with the grid's
        /// row collection as sender. Stopping raises no event; it only resets the caption and
        /// isUpdating.
        /// </summary>
        private void b_refreshValues_Click(object sender, EventArgs e)
        {
            if (!isUpdating)
            {
                b_refreshValues.Text = "Stop";
                isUpdating = true;

                SendAskingValues(dgv_signals.Rows, e);

            }
            else
            {
                b_refreshValues.Text = "Refresh";
                isUpdating = false;
            }
        }

        /// <summary>
        /// Sets the button text directly, not through SetText, so it depends on being called on the
        /// UI thread.
        /// </summary>
        public void ForceStopRefreshValues()
        {
            b_refreshValues.Text = "Refresh";
            isUpdating = false;
        }

        #region ChangeCellColorThread


        /// <summary>
        /// Every 200 ms, while new entries have been flagged, paints each queued cell not yet
        /// highlighted with the update color and marks it Updated, all under the mutex.
        /// </summary>
        private void ThreadChangeColor()
        {
            while (!_stopChangeColorThread)
            {
                if (flagSetToChange)
                {
                    cellBackColorMutex.WaitOne();
                    for (int i = 0; i < cellArray.Count; i++)
                    {
                        if (!cellArray[i].Updated)
                        {
                            // Indices are copied to locals so the BeginInvoke delegate keeps this
                            // entry's position even after the entry is removed from cellArray.
                            int colIdx = cellArray[i].ColIndex;
                            int rowIdx = cellArray[i].RowIndex;
                            this.BeginInvoke(new MethodInvoker(delegate
                            {
                                DataGridViewCell auxCell = dgv_signals[colIdx, rowIdx];
                                MarkDataGridViewCell auxMarkCell = auxCell as MarkDataGridViewCell;
                                if (auxMarkCell != null)
                                {
                                    auxMarkCell.Style = auxCell.Style;
                                    auxMarkCell.Style.BackColor = JalvirixColors.DIAGNOSTIC_UPDATECELL;
                                }
                                else
                                {
                                    auxCell.Style.BackColor = JalvirixColors.DIAGNOSTIC_UPDATECELL;
                                }
                            }));
                            // The entry is copied, changed and written back, so Updated stays set
                            // whether ChangeCellColorModel is a struct or a class.
                            ChangeCellColorModel dato = cellArray[i];
                            dato.Updated = true;
                            cellArray[i] = dato;
                        }

                    }
                    cellBackColorMutex.ReleaseMutex();
                }
                // The painting itself is queued to the UI thread by BeginInvoke; this thread only
                // sleeps between scans.
                System.Threading.Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Every 3 s, puts back the saved color of each highlighted cell and removes its entry. A
        /// highlight therefore lasts up to about 3 s, depending on when it was painted in the
        /// cycle.
        /// </summary>
        private void ThreadRestoreColor()
        {
            // After a stop request the loop runs on until the queue is empty, so no cell is left
            // highlighted.
            while (!_stopChangeColorThread || cellArray.Count > 0)
            {

                cellBackColorMutex.WaitOne();


                if (cellArray.Any())
                {
                    for (int i = 0; i < cellArray.Count; i++)
                    {
                        if (cellArray[i].Updated)
                        {
                            // The entry is copied before RemoveAt, so the queued delegate still
                            // has its indices and original color.
                            ChangeCellColorModel restored = cellArray[i];
                            this.BeginInvoke(new MethodInvoker(delegate
                            {
                                DataGridViewCell auxCell = dgv_signals[restored.ColIndex, restored.RowIndex];
                                MarkDataGridViewCell auxMarkCell = auxCell as MarkDataGridViewCell;
                                if (auxMarkCell != null)
                                {
                                    auxMarkCell.Style = auxCell.Style;
                                    auxMarkCell.Style.BackColor = restored.OriginalColor;
                                }
                                else
                                {
                                    auxCell.Style.BackColor = restored.OriginalColor;
                                }
                            }));

                            cellArray.RemoveAt(i);
                            // Removing shifts the next entry into slot i, so i is stepped back to
                            // avoid skipping it.
                            i--;
                        }
                    }
                }
                cellBackColorMutex.ReleaseMutex();
                // The mutex is released before sleeping, so UpdateGridView can queue entries
                // during the 3 s wait.
                System.Threading.Thread.Sleep(3000);
            }

        }

        /// <summary>
        /// If we need start the thread (in diagnostic open of ups) we start the thread here
        /// </summary>
        internal void StartChangeColorThread()
        {
            // Drops the references to threads that are still running, then clears the stop flag
            // and starts two new background threads. Background threads do not keep the process
            // alive on exit.
            if (changeCellColor != null)
                if (changeCellColor.ThreadState == ThreadState.Running)
                {
                    changeCellColor = null;
                }
            if (restoreCellColor != null)
                if (restoreCellColor.ThreadState == ThreadState.Running)
                {
                    restoreCellColor = null;
                }
            _stopChangeColorThread = false;
            changeCellColor = new System.Threading.Thread(ThreadChangeColor);
            changeCellColor.IsBackground = true;
            changeCellColor.Start();
            restoreCellColor = new System.Threading.Thread(ThreadRestoreColor);
            restoreCellColor.IsBackground = true;
            restoreCellColor.Start();
        }
        #endregion


    }
}
