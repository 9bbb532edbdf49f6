/*
 * Restores saved user settings onto the BACnet server objects, sets up the value conversions and
 * binary state texts, and answers grid checks for a project that maps DALI objects to BACnet
 * objects. The internal BACnet list and the external DALI list are read at the same position
 * throughout. RestoreUserConfig finds the current position of each saved DALI object and writes
 * the saved BACnet settings into the internal object at that position. Grid validation treats the
 * internal columns as coming first and the external columns after them.
 */
using System;
using System.Collections.Generic;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.External;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using System.Windows.Forms;
using QuameTix.Protocols;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Enums;
using System.Linq;
using ClosedXML.Excel;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectBacnetDali : JalvirixProject
    {
        /// <summary>
        /// Restore an user configuration of the BACnet server objects
        /// </summary>
        private void RestoreUserConfig(List<BACNetSrvObject> _userBACObjects, List<DaliObject> _userDALIObjects)
        {
            // The two saved lists are paired by index i, so _userDALIObjects needs at least as
            // many entries as _userBACObjects, or the DALI indexer throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < _userBACObjects.Count; i++)
            {
                //Find the equivalent position in the DALI file
                int j = mExternal._dlObjects.FindIndex(x => (
                    x.ecgIndex == _userDALIObjects[i].ecgIndex &&
                    x.groupIndex == _userDALIObjects[i].groupIndex &&
                    x.portIndex == _userDALIObjects[i].portIndex &&
                    x.signalIndex == _userDALIObjects[i].signalIndex &&
                    x.type == _userDALIObjects[i].type
                    ));
                // When j is -1 the saved DALI object is no longer in the current file, so its
                // saved BACnet settings are silently dropped. Otherwise j is used directly as an
                // index into mInternal._bacObjects.
                if (j != -1)
                {
                    //Found
                    //BACnet copy constructor
                    BACNetSrvObject srvBac = new BACNetSrvObject(mInternal._bacObjects[j]);
                    srvBac.Active = _userBACObjects[i].Active;
                    srvBac.NotificationIndex = _userBACObjects[i].NotificationIndex;
                    srvBac.RelinquishDefault = _userBACObjects[i].RelinquishDefault;
                    srvBac.Cov = _userBACObjects[i].Cov;
                    srvBac.IsEvent = _userBACObjects[i].IsEvent;
                    srvBac.NotificationTimeDelay = _userBACObjects[i].NotificationTimeDelay;
                    srvBac.EventEnabled = _userBACObjects[i].EventEnabled;
                    srvBac.HighLimit = _userBACObjects[i].HighLimit;
                    srvBac.LowLimit = _userBACObjects[i].LowLimit;
                    srvBac.DeadBand = _userBACObjects[i].DeadBand;
                    srvBac.HighLimitEnabled = _userBACObjects[i].HighLimitEnabled;
                    srvBac.LowLimitEnabled = _userBACObjects[i].LowLimitEnabled;
                    srvBac.AlarmValueActive = _userBACObjects[i].AlarmValueActive;
                    srvBac.AlarmValuesId = _userBACObjects[i].AlarmValuesId;
                    srvBac.FaultValuesId = _userBACObjects[i].FaultValuesId;
                    // ToList gives the restored object a new list instance rather than the saved
                    // object's list, though the elements themselves are shared.
                    srvBac.AlarmValues = _userBACObjects[i].AlarmValues.ToList();
                    srvBac.FaultValues = _userBACObjects[i].FaultValues.ToList();
                    srvBac.FeedbackValue = _userBACObjects[i].FeedbackValue;

                    // Replacing the entry swaps in the new object, so earlier references to the
                    // old object no longer see these settings.
                    mInternal._bacObjects[j] = srvBac;
                }
            }
        }

        /// <summary>
        /// Clears the operation and filter lists, then adds five conversions with ids 0 to 4.
        /// Because the list starts empty, each id equals its position in mOperations. The remapping
        /// list is cleared afterwards.
        /// </summary>
        private void InitializeConversions()
        {
            this.mOperations.Clear();
            mFilters.Clear();
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.ARITH, 0, 2, 0, 0));   //0-127 -> 0-254
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.ARITH, 0, 0.5f, 0, 0));   //0-255 -> 0-127.5
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.ARITH, 0, 0.25f, 0, 0));   //0-255 -> 0-64
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.SCALE, 0, 100, 0, 254));   //0-255 -> 0-100 %
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.ARITH, 0, 4, 0, 0));   // 0-63 -> 0-252
            this.mRemappings.Clear();
        }

        /// <summary>
        /// Clears both state-text lists and adds 19 binary entries. The first ten use the literal
        /// ids 0 to 9 and the rest use the signal constants as ids. An empty first text appears on
        /// entries that seem to give a state text for only one value.
        /// </summary>
        private void InitializeStateTexts()
        {
            this.mInternal._multiStateValues.Clear();
            this.mInternal._binaryStateValues.Clear();
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(00, "OK", "Ballast / Lamp Failure", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(01, "Update Finished", "Trigger Update", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(02, "Off", "100 %", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(03, "Step Down", "Step Up", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(04, "", "Recall Min Level", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(05, "", "Recall Max Level", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(06, "", "Extinguish Lamp", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(07, "", "Start Inhibit Mode", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(08, "", "Cancel Inhibit Mode", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(09, "", "Start Function Test", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(SIG_BAC_DALI_FADETIME, "", "Start Duration Test", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(SIG_BAC_DALI_FADERATE, "", "Stop Func/Dur Test", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(SIG_BAC_DALI_ARC_POWERLVL, "", "Reset Function Flag", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(SIG_BAC_DALI_ARC_POWERONOFF, "", "Reset Duration Flag", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(SIG_BAC_DALI_STEP_UPDOWN, "", "Lamp Emg Time Reset", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(SIG_BAC_DALI_RECALL_MINLEVEL, "Std Log Dim Curve", "Linear Dim Curve", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(SIG_BAC_DALI_RECALL_MAXLEVEL, "No", "Yes", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(SIG_BAC_DALI_GOTO_SCENE, "Disabled", "Enabled", ""));
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText(SIG_BAC_DALI_STORE_CURRLEVEL_ASSCENE, "", "Trigger Pwr Ref", ""));
        }

        /// <summary>
        /// Returns true when the row at cfgID has a different ecg, group or bi index from the row
        /// at lastIndex, so a border separates the groups. A cfgID equal to the list count returns
        /// false. Any exception, such as an index out of range, is logged and also returns false.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                if (cfgID != mExternal._dlObjects.Count)
                    if ((mExternal._dlObjects[cfgID].ecgIndex != mExternal._dlObjects[lastIndex].ecgIndex) || 
                        (mExternal._dlObjects[cfgID].groupIndex != mExternal._dlObjects[lastIndex].groupIndex) ||
                        (mExternal._dlObjects[cfgID].biIndex != mExternal._dlObjects[lastIndex].biIndex))
                        return true;
                    else
                        return false;
                else
                    return false;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }
        /// <summary>
        /// Row checks are handed unchanged to the internal side's CheckThisRow, which sets
        /// isCorrect.
        /// </summary>
        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }
        /// <summary>
        /// Row checks are handed unchanged to the external side's CheckThisRow, which sets
        /// isCorrect.
        /// </summary>
        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        /// <summary>
        /// Example with 10 internal and 8 external columns: column 4 goes to the internal check,
        /// column 12 goes to external column 2, and column 18 or higher returns true without any
        /// check. The validation result is discarded.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {            
            errorMessage = ""; 
            RowValidation validation;

            if (colIndex < this.mInternal.columnsCount)
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out validation, null);
            else if (colIndex >= this.mInternal.columnsCount && colIndex < (this.mInternal.columnsCount + this.mExternal.columnsCount))
                return mExternal.CheckAllowedValue(colIndex - this.mInternal.columnsCount,formattedValue, out errorMessage, out validation, null);
            else
                return true;
        }
        /// <summary>
        /// Only the internal side adds its worksheet to the workbook.
        /// </summary>
        internal override void AddSpecificExcelWorksheets(XLWorkbook _workBookClosed)
        {
            mInternal.GetExcelSheet(_workBookClosed);
        }

        /// <summary>
        /// When HideDisabledRows is set, the row is shown only if its DALI object counts as an
        /// enabled device. Otherwise every row is shown.
        /// </summary>
        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if (this.HideDisabledRows)
                row.Visible = mExternal.IsEnabledDevice(mExternal._dlObjects[objCfgId]);
            else
                row.Visible = true;
        }


    }
}
