/*
 * Converts trend-log, schedule and exception-event settings into fixed-layout byte payloads
 * wrapped in XblNode objects, and decodes calendar and notification-class payloads back into the
 * in-memory `_calendars` and `_NCList` lists. It also opens the modal editors for state texts,
 * notification classes, trend logs, calendars and schedules, and stores what they return. It also
 * holds checks that drop object references no longer in the project and validate a single object's
 * settings. Multi-byte fields in the payloads are written with their byte order reversed from the
 * host's `BitConverter` output, and each parser reverses them back. Encoders take an `offset` by
 * value and advance a local copy, so callers step their own offset by each block's fixed size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.BAC.Internal
{ 
    public partial class InternalBacNet : InternalProtocol
    {
        /// <summary>
        /// Get special config for 2byte nodes XBL, a xbl struct is returned with the rawBytes.
        /// </summary>
        /// <param name="trendLog"></param>
        /// <returns></returns>
        private XblNode GetSpecialConfigStruct(BacTrendLog trendLog)
        {
            // Bytes are laid out as: 0 trend mode, 1 enabled flag, 2-8 start timestamp, 9-15 stop
            // timestamp, 16-17 log interval, 18 stop-when-full, 19-22 COV increment. The interval
            // in bytes 16-17 is written byte-swapped only when TrendMode is 0, and as zero
            // otherwise.
            var specArray = new byte[23];


            // Only the first byte of each `BitConverter` image is copied. On a little-endian host
            // this is the low-order byte, so each single-byte field keeps only values 0-255.
            Buffer.BlockCopy(BitConverter.GetBytes(trendLog.TrendMode), 0, specArray, 0, 1); // 1 byte 
            Buffer.BlockCopy(BitConverter.GetBytes(trendLog.Enabled), 0, specArray, 1, 1);  // 1 byte

            // Converts .NET numbering to 1=Monday through 7=Sunday. For example, a StartTime on
            // Wednesday gives 3 and one on Sunday gives 7.
            int startDayOfWeek, stopDayOfWeek;

            // DayOfWeek on DateTime is 0 = Sunday, 1 = Monday, etc, on the jalvirix internal state it is different, 0=Any Day, 1=Monday...7=Sunday
            //Start Day of the week
            if (trendLog.StartTime.DayOfWeek == DayOfWeek.Sunday)
                startDayOfWeek = 7;
            else
                startDayOfWeek = (int)trendLog.StartTime.DayOfWeek; 

            // `stopDayOfWeek` is assigned only inside this branch, because an always-valid log
            // writes neither timestamp.
            if (!trendLog.AlwaysValid)
            {
                    //Stop Day of the week
                if (trendLog.StopTime.DayOfWeek == DayOfWeek.Sunday)
                    stopDayOfWeek = 7;
                else
                    stopDayOfWeek = (int)trendLog.StopTime.DayOfWeek; // Monday = 1... Sunday = 7

                //Pack Start Time

                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StartTime.Year - 1900), 0, specArray, 2, 1); // 1 byte
                // The year is kept as an offset from 1900 in byte 2, so 2024 becomes 124. Month
                // and day follow in bytes 3 and 4 as 1-based values.
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StartTime.Month), 0, specArray, 3, 1);  // 1 byte
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StartTime.Day), 0, specArray, 4, 1);  // 1 byte
                // Byte 5 takes the converted 1-7 weekday computed above, not `DayOfWeek`.
                Buffer.BlockCopy(BitConverter.GetBytes(startDayOfWeek), 0, specArray, 5, 1);  // 1 byte

                // Hour, minute and second fill bytes 6-8, and any sub-second part of StartTime is
                // dropped.
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StartTime.Hour), 0, specArray, 6, 1);  // 1 byte
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StartTime.Minute), 0, specArray, 7, 1);  // 1 byte
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StartTime.Second), 0, specArray, 8, 1);  // 1 byte

                //Pack Stop Time
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopTime.Year - 1900), 0, specArray, 9, 1); // 1 byte
                // The stop timestamp repeats the start layout seven bytes later, at bytes 9-15,
                // with the same 1900 year offset.
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopTime.Month), 0, specArray, 10, 1);  // 1 byte
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopTime.Day), 0, specArray, 11, 1);  // 1 byte
                Buffer.BlockCopy(BitConverter.GetBytes(stopDayOfWeek), 0, specArray, 12, 1);  // 1 byte

                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopTime.Hour), 0, specArray, 13, 1);  // 1 byte
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopTime.Minute), 0, specArray, 14, 1);  // 1 byte
                Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopTime.Second), 0, specArray, 15, 1);  // 1 byte

            }
            else
            {
                // Fourteen 0xFF bytes cover both 7-byte timestamps (bytes 2-15) when the log has
                // no start/stop window.
                Buffer.BlockCopy( new byte[]{0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff}, 0, specArray, 2, 14);  // 14 bytes
               
            }

            //Pack Interval of Log
            if (trendLog.TrendMode != 0)
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, specArray, 16, 2); // 2 bytes
            else
                Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt16)trendLog.Interval)), 0, specArray, 16, 2); // 2 bytes

            // Byte 18 takes the low byte of the `StopWhenFull` image.
            Buffer.BlockCopy(BitConverter.GetBytes(trendLog.StopWhenFull), 0, specArray, 18, 1);  // 1 byte

            // The 4-byte `BitConverter` image is reversed so that its most significant byte lands
            // at byte 19.
            var covInc = BitConverter.GetBytes(trendLog.CovIncrement);
            Array.Reverse(covInc);
            Buffer.BlockCopy(covInc, 0, specArray, 19, 4);  // 4 bytes

            // The node is tagged 2 and its declared length is the full 23 bytes, whether or not
            // the timestamp bytes were filled.
            return new XblNode(2, (uint)specArray.Length, specArray);
        }

        /// <summary>
        /// Get special config structure with ojbects index of a 2byte nodes for XBL, a xbl struct is returned with the rawBytes.
        /// </summary>
        /// <param name="scheduler"></param>
        /// <returns></returns>
        private XblNode GetLOPRXBLNode(BacSchedule scheduler)
        {
            // Four bytes are reserved per referenced id, sized from the whole list before any
            // filtering.
            var specArray = new byte[scheduler.ObjIds.Count * 4];

            // filling up ListOfPropertyReferences
            int offsetListOfPropertyReferences = 0;
            // Ids that are not in `_enabledBacObjects` are skipped without using space, so the
            // trailing 4-byte slots stay zero when some ids are filtered.
            PopulateObjIdsXBLArray(scheduler.ObjIds, specArray, offsetListOfPropertyReferences);

            // Tagged 7, with the length counted over the whole reserved array.
            return new XblNode(7, (uint)specArray.Length, specArray);
        }

        /// <summary>
        /// Get special config structure with ojbects index of a 2byte nodes for XBL, a xbl struct is returned with the rawBytes.
        /// </summary>
        private XblNode GetLOPRXBLNode(BacTrendLog trendLog)
        {
            // Same layout as the schedule overload, but fed from the trend log's ObjectIdList.
            var specArray = new byte[trendLog.ObjectIdList.Count * 4];

            // filling up ListOfPropertyReferences
            int offsetListOfPropertyReferences = 0;
            PopulateObjIdsXBLArray(trendLog.ObjectIdList, specArray, offsetListOfPropertyReferences);

            return new XblNode(7, (uint)specArray.Length, specArray);
        }

        /// <summary>
        /// Writes seven day blocks back to back, so `weekScheduler` needs at least seven lists. Day
        /// d starts at `offset + d * MAX_TIMEVALUES * 7`.
        /// </summary>
        private void PopulateWeekSchedulerXBLArray(List<List<BacTimeValue>> weekScheduler, byte[] specArray, int offset, int type)
        {
            PopulateTimeValueArrayXBL(weekScheduler[0], specArray, offset, type);
            // Each step advances by a full day block whatever the number of entries, because
            // `PopulateTimeValueArrayXBL` pads every block to MAX_TIMEVALUES records.
            offset += (MAX_TIMEVALUES * 7);
            PopulateTimeValueArrayXBL(weekScheduler[1], specArray, offset, type);
            offset += (MAX_TIMEVALUES * 7);
            PopulateTimeValueArrayXBL(weekScheduler[2], specArray, offset, type);
            offset += (MAX_TIMEVALUES * 7);
            PopulateTimeValueArrayXBL(weekScheduler[3], specArray, offset, type);
            offset += (MAX_TIMEVALUES * 7);
            PopulateTimeValueArrayXBL(weekScheduler[4], specArray, offset, type);
            offset += (MAX_TIMEVALUES * 7);
            PopulateTimeValueArrayXBL(weekScheduler[5], specArray, offset, type);
            offset += (MAX_TIMEVALUES * 7);
            PopulateTimeValueArrayXBL(weekScheduler[6], specArray, offset, type);
        }

        /// <summary>
        /// Packs the ids contiguously as 4-byte values. The advanced offset is local, so the caller
        /// never learns how many ids were written.
        /// </summary>
        private void PopulateObjIdsXBLArray(List<int> objectIDs, byte[] specArray, int offset)
        {
            var length = 4; // obj types are in 4byte arrays 

            foreach (var id in objectIDs)
            {
                // Only ids that match the ObjectID of an enabled object are written. An id that
                // appears twice in the list is written twice.
                if (_enabledBacObjects.FindIndex(x => x.ObjectID == id) != -1)
                {
                    // Each id is passed through `XBLParser.ReverseBytes` before `BitConverter`,
                    // the same treatment given to the calendar object id in exception events.
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)id)), 0, specArray, offset, 4);
                    offset += length;
                }
            }
        }

        // Exception element is 94 bytes, exception array has 16 elements
        private void PopulateExceptionListXBLArray(List<BacExceptionEvent> exceptionEventList, byte[] specArray, int offset, int type)
        {
            // The stride matches what `PopulateExceptionXBLArray` writes: a 9-byte type and day
            // header, the time-value block and one priority byte.
            int maxSize = 94;

            // Real exceptions are written first, back to back at a 94-byte stride, in list order.
            foreach (BacExceptionEvent item in exceptionEventList)
            {
                PopulateExceptionXBLArray(item, specArray, offset, type);
                offset += maxSize;
            }

            // Pads up to MAX_EXCEPTIONS slots. If the list already holds that many entries or
            // more, this loop writes nothing.
            for (int i = exceptionEventList.Count; i < MAX_EXCEPTIONS; i++)
            {
                // A fresh zeroed buffer is used per slot, and only the type byte is set to 0xFF to
                // mark the slot as empty.
                var buffer = new byte[maxSize];
                buffer[0] = 0xFF;
                Buffer.BlockCopy(buffer, 0, specArray, offset, maxSize);
                offset += maxSize;
            }
        }
        
        /// <summary>
        /// Slot layout: byte 0 is the exception type, bytes 1-8 the day definition, then the
        /// time-value block, then one priority byte.
        /// </summary>
        private void PopulateExceptionXBLArray(BacExceptionEvent exceptionEvent, byte[] specArray, int offset, int type)
        {
            // The enum value is cast to int and only its first byte is kept.
            Buffer.BlockCopy(BitConverter.GetBytes((int)exceptionEvent.Type), 0, specArray, offset, 1); // exception type

            // exception day is defined depending on exception type
            switch (exceptionEvent.Type)
            {
                case ExceptionType.DATE:
                    // A year of 0xFF is passed through unchanged as the wildcard; any other year
                    // is stored minus 1900, so 2025 becomes 125.
                    if (exceptionEvent.SingleDate.Year == 0xFF)
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.SingleDate.Year), 0, specArray, 1 + offset, 1); // 0xff means 'any year'
                    else
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.SingleDate.Year-1900), 0, specArray, 1 + offset, 1); // year 1900-2155

                    // Month, day and weekday go to bytes 2-4. Zeroing bytes 5-8 keeps the 8-byte
                    // day definition fully written for a single date.
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.SingleDate.Month), 0, specArray, 2 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.SingleDate.Day), 0, specArray, 3 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.SingleDate.WeekDay), 0, specArray, 4 + offset, 1);
                    Buffer.BlockCopy(new byte[4] { 0x00, 0x00, 0x00, 0x00 }, 0, specArray, 5 + offset, 4); // 4 padding bytes
                    break;
                
                // A date range uses all eight day-definition bytes (from-date in 1-4, to-date in
                // 5-8), so no padding is written.
                case ExceptionType.DATERANGE:
                    if (exceptionEvent.DateFrom.Year == 0xFF)
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateFrom.Year), 0, specArray, 1 + offset, 1); // 0xff means 'any year'
                    else
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateFrom.Year - 1900), 0, specArray, 1 + offset, 1); // year 1900-2155

                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateFrom.Month), 0, specArray, 2 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateFrom.Day), 0, specArray, 3 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateFrom.WeekDay), 0, specArray, 4 + offset, 1);

                    // The end date follows the same 0xFF wildcard and 1900-offset rule as the
                    // start date.
                    if (exceptionEvent.DateTo.Year == 0xFF)
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateTo.Year), 0, specArray, 5 + offset, 1); // 0xff means 'any year'
                    else
                        Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateTo.Year - 1900), 0, specArray, 5 + offset, 1); // year 1900-2155

                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateTo.Month), 0, specArray, 6 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateTo.Day), 0, specArray, 7 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.DateTo.WeekDay), 0, specArray, 8 + offset, 1);
                    break;
                
                // Month, week of month and weekday fill bytes 1-3, and bytes 4-8 are zeroed.
                case ExceptionType.WEEKNDAYS:
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.Month), 0, specArray, 1 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.WeekMonth), 0, specArray, 2 + offset, 1);
                    Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.WeekDay), 0, specArray, 3 + offset, 1);
                    Buffer.BlockCopy(new byte[5] {0x00, 0x00, 0x00, 0x00, 0x00}, 0, specArray, 4 + offset, 5); // 5 padding bytes
                    break;

                // `CalendarId` is used as a position in `_calendars`. When it is not below the
                // list count, the object id written stays 0.
                case ExceptionType.CALENDARREF:
                    int calObjId=0;
                    if(exceptionEvent.CalendarId < _calendars.Count)
                        calObjId = JalvirixBACnet.GetObjectID(BacnetType.CAL, _calendars[exceptionEvent.CalendarId].BacInstance); // calendar objectid

                    // The 4-byte calendar object id occupies bytes 1-4, and the padding completes
                    // the 8-byte day definition.
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((UInt32)calObjId)), 0, specArray, 1 + offset, 4); // calendar objectid
                    Buffer.BlockCopy(new byte[4] { 0x00, 0x00, 0x00, 0x00 }, 0,specArray, 5 + offset, 4); // 4 padding bytes
                    break;
            }
            // The header is a fixed 9 bytes for every exception type, so the time values always
            // start at the same place in a slot.
            offset += 9; // exception type+day definition is 9bytes

            // fill 12 available timestamps for exception event
            PopulateTimeValueArrayXBL(exceptionEvent.TimeValues, specArray, offset, type);
            // Skips the whole time-value block, since the callee pads it to MAX_TIMEVALUES
            // records.
            offset += (MAX_TIMEVALUES * 7);

            // exception priority is stored in one byte
            Buffer.BlockCopy(BitConverter.GetBytes(exceptionEvent.ExceptionPriority), 0, specArray, offset, 1);
        }

        #region Specific UI Configuration
        /// <summary>
        /// The dialog works on copies of both lists. Its state table is applied only on OK, but its
        /// map tables are taken whenever they are non-null, regardless of how the dialog closed.
        /// </summary>
        internal void ManageMultistateValues()
        {
            // `ToList` gives new lists, so additions and removals in the dialog don't touch the
            // fields until they are copied back. The items themselves are not cloned.
            var multiStateStatesList = _multiStateValues.ToList();
            var mapStateTableList = _MAPTables.ToList();
            using (var frmMultistateText = new frmMultiStateText(multiStateStatesList, mapStateTableList))
            {
                frmMultistateText.ShowDialog();
                if (frmMultistateText.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    _multiStateValues = frmMultistateText.MultistateStatesTable;
                    UpdateNeedSave(null, new EventArgs()); // tell app to update GUI
                    // Deleted state rows are processed after the new table is stored, and the
                    // state count is recomputed last.
                    if (frmMultistateText.DeletedRows.Count > 0)
                        DeleteStateIndex(frmMultistateText.DeletedRows);
                    UpdateNumOfStates();
                }
                // This check is independent of DialogResult, so a cancelled dialog can still
                // replace `_MAPTables`.
                if (frmMultistateText.MapStateTables != null)
                {
                    _MAPTables = frmMultistateText.MapStateTables;
                    UpdateNeedSave(null, new EventArgs()); // tell app to update GUI
                }
            }
            // The signal grid is refreshed after the dialog is disposed, whatever the result.
            UpdateSignalsGridView(null, new EventArgs()); // tell app to update GUI
        }

        /// <summary>
        /// No DialogResult is checked here. A non-null binaryStateTables alone counts as
        /// acceptance, and the deleted rows are passed with the second flag set to true.
        /// </summary>
        internal void ManageBinaryValues()
        {
            var BinaryStateList = _binaryStateValues.ToList();
            using (frmBinaryStateText FrmBinaryStateText = new frmBinaryStateText(BinaryStateList))
            {
                FrmBinaryStateText.ShowDialog();
                if (FrmBinaryStateText.binaryStateTables != null)
                {
                    _binaryStateValues = FrmBinaryStateText.binaryStateTables;
                    UpdateNeedSave(null, new EventArgs()); // tell app to update GUI
                    if (FrmBinaryStateText.deletedRows.Count > 0)
                        DeleteStateIndex(FrmBinaryStateText.deletedRows, true);
                }
            }
            UpdateSignalsGridView(null, new EventArgs()); // tell app to update GUI
        }

        /// <summary>
        /// The live `_NCList` is handed to the dialog, with no copy. On OK, the indexes are rebuilt
        /// before the deleted notification classes are processed.
        /// </summary>
        internal void ManageNotificationClass()
        {
            using (frmNC frmNC = new frmNC(_NCList, maxBacNameLength))
            {
                frmNC.ShowDialog();
                if (frmNC.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    _NCList = frmNC._ncList;
                    UpdateAllNCIndexes();
                    if (frmNC.deletedNC.Count > 0)
                        DeleteNCIdx(frmNC.deletedNC);
                    UpdateNeedSave(null, new EventArgs()); // tell app to update GUI
                }
                // This refresh sits inside the using block and runs on both OK and cancel.
                UpdateSignalsGridView(null, new EventArgs()); // tell app to update GUI
            }
        }

        /// <summary>
        /// The dialog also gets `_bacObjects` so trend logs can reference project objects.
        /// `_trendLogs` is replaced only on OK.
        /// </summary>
        internal void ManageTrendLogs()
        {
            using (frmTrendLogs FrmTrendLog = new frmTrendLogs(_trendLogs, _bacObjects, maxBacNameLength))
            {
                FrmTrendLog.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                FrmTrendLog.ShowDialog();
                if (FrmTrendLog.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    _trendLogs = FrmTrendLog._trendLogsArray;
                    UpdateNeedSave(null, new EventArgs()); // tell app to update GUI
                }
            }
        }

        /// <summary>
        /// `_calendars` is replaced only on OK. Exception events encoded later resolve CalendarId
        /// against this list.
        /// </summary>
        internal void ManageCalendars()
        {
            using (frmCalendars FrmCalendars = new frmCalendars(_calendars, maxBacNameLength))
            {
                FrmCalendars.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                FrmCalendars.ShowDialog();
                if (FrmCalendars.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    _calendars = FrmCalendars.Calendars;
                    UpdateNeedSave(null, new EventArgs()); // tell app to update GUI
                }
            }
        }

        /// <summary>
        /// Schedules receive both the object list and the calendars, and `_schedules` is replaced
        /// only on OK.
        /// </summary>
        internal void ManageSchedules()
        {
            using (frmSchedulers FrmSchedulers = new frmSchedulers(_schedules, _bacObjects, _calendars, maxBacNameLength))
            {
                FrmSchedulers.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                FrmSchedulers.ShowDialog();
                if (FrmSchedulers.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    _schedules = FrmSchedulers.Schedules;
                    UpdateNeedSave(null, new EventArgs()); // tell app to update GUI
                }
            }
        }
        #endregion

        #region Configuration until files

        /// <summary>
        /// Removes references to objects that are no longer in the project and returns true if any
        /// trend log changed. For example, ids [5, 9] against objects [5, 7] become [5], and the
        /// method returns true.
        /// </summary>
        internal bool UpdateTrendLogsConfig(List<BacTrendLog> trendLogs, List<BACNetSrvObject> _bacObjects)
        {
            var res = false;
            var objIdList = _bacObjects.Select(o => o.ObjectID).ToList();
            foreach (BacTrendLog trendLog in trendLogs)
            {
                // `Except` is only used to detect whether any referenced id is missing from the
                // project list.
                if(trendLog.ObjectIdList.Except(objIdList).Any())
                {
                    // `Intersect` returns ids in the order of `objIdList` with duplicates removed,
                    // so the kept ids follow project order, not the trend log's order.
                    trendLog.ObjectIdList = objIdList.Intersect(trendLog.ObjectIdList).ToList();
                    res = true;
                }
            }

            return res;
        }

        /// <summary>
        /// Same pruning as for trend logs, applied to each schedule's ObjIds, with the same
        /// project-order result.
        /// </summary>
        internal bool UpdateSchedulesConfig(List<BacSchedule> schedules, List<BACNetSrvObject> _bacObjects)
        {
            var res = false;
            var objIdList = _bacObjects.Select(o => o.ObjectID).ToList();
            foreach (BacSchedule schedule in schedules)
            {
                if (schedule.ObjIds.Except(objIdList).Any())
                {
                    schedule.ObjIds = objIdList.Intersect(schedule.ObjIds).ToList();
                    res = true;
                }
            }

            return res;
        }

        /// <summary>
        /// Returns "0" when the object passes, otherwise an error message with `firstError` set to
        /// the object's ConfigID. The first failing check decides the message.
        /// </summary>
        internal string CheckProjectObjects(BACNetSrvObject checkObject, ref int firstError)
        {
            int intRelDefault;
            ushort ushortRelDefault;
            // check RD
            if (JalvirixBACnet.ObjectIsBinary(checkObject))
            {
                // For binary objects, -1 means no relinquish default is set. Any other value must
                // parse as 0 or 1, so a value of 2 is rejected.
                if (checkObject.RelinquishDefault != -1 && ((int.TryParse(checkObject.RelinquishDefault.ToString(), out intRelDefault)) == false || (intRelDefault < 0 || intRelDefault > 1)))
                {
                    firstError = checkObject.ConfigID;
                    return "Set a valid RD binary value";
                }            
            }
            else if (JalvirixBACnet.ObjectIsMultistate(checkObject) &&  JalvirixBACnet.ObjectIsOutput(checkObject)) 
            {
                // For multistate outputs, the relinquish default must parse as an unsigned 16-bit
                // value between 1 and StatesCount.
                if (TypeUtils.CheckUInt16(checkObject.RelinquishDefault.ToString(), out ushortRelDefault, 1, (uint)checkObject.StatesCount) == false)
                {
                    firstError = checkObject.ConfigID;
                    return "Set a valid RD multistate value";
                }
            }
            // check COV
            if ((JalvirixBACnet.ObjectIsAnalog(checkObject)==false) && checkObject.Cov != -1)
            {
                // A COV value other than -1 is rejected on any non-analog object. This runs after
                // the RD checks, so an RD error is reported first.
                firstError = checkObject.ConfigID;
                return "COV is not supported ";
            }
           

            // The "0" string is the success marker that callers compare against.
            return "0";
        }
        #endregion

        #region XBL configuration

        /// <summary>
        /// Populates 12 available timestamps for weekScheduler or Exceptions
        /// </summary>
        /// <param name="timeValueList"></param>
        /// <param name="specArray"></param>
        /// <param name="offset"></param>
        /// <param name="type"></param>
        private void PopulateTimeValueArrayXBL(List<BacTimeValue> timeValueList, byte[] specArray, int offset, int type)
        {
            // guarantee timeValueList is sorted by start hour and minute
            var timeValuesSorted = new List<BacTimeValue>(timeValueList.OrderBy(x => x.StartHour).ThenBy(x => x.StartMinute));
            // `idx` ends equal to the number of 7-byte records written, and it sets how many
            // padding records follow.
            int idx = 0;

            // Each entry produces a 7-byte start record: a marker byte, the hour, the minute, and
            // a 4-byte value.
            for (int i = 0; i < timeValuesSorted.Count; i++)
            {
                // Marker 0 tags a start event. The stop record written below uses marker 1.
                Buffer.BlockCopy(BitConverter.GetBytes(0x00), 0, specArray, offset, 1); // TimeValue
                Buffer.BlockCopy(BitConverter.GetBytes(timeValuesSorted[i].StartHour), 0, specArray, 1 + offset, 1); // starting hour
                Buffer.BlockCopy(BitConverter.GetBytes(timeValuesSorted[i].StartMinute), 0, specArray, 2 + offset, 1); // starting minute
                // For type 0 the value's 4-byte image is reversed. Other types convert the value
                // to int first, then apply `ReverseBytes`.
                if (type == 0) // Analog Values
                {
                    byte[] reversedData = BitConverter.GetBytes(timeValuesSorted[i].Value);
                    Array.Reverse(reversedData);
                    Buffer.BlockCopy(reversedData, 0, specArray, 3 + offset, 4);
                }
                else
                { 
                    Buffer.BlockCopy(BitConverter.GetBytes(XBLParser.ReverseBytes((uint)Convert.ToInt32(timeValuesSorted[i].Value))), 0, specArray, 3 + offset, 4);
                }
                offset += 7;

                // When an entry's finish time equals the next entry's start, no stop record is
                // written, because the next start record takes over.
                if (timeValuesSorted[i].HasEndTime) // need start and stop events
                {
                    // Example: 08:00-12:00 followed by 12:00-18:00 writes start 08:00, start 12:00
                    // and stop 18:00, giving three records and an idx of 3.
                    if (timeValuesSorted.Count > i+1 && (timeValuesSorted[i].FinishHour == timeValuesSorted[i + 1].StartHour) && (timeValuesSorted[i].FinishMinute == timeValuesSorted[i + 1].StartMinute))   // no need to add a stop event, later in the pipeline
                        idx++;
                    else
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes(0x01), 0, specArray, offset, 1); // TimeValue
                        Buffer.BlockCopy(BitConverter.GetBytes(timeValuesSorted[i].FinishHour), 0, specArray, 1 + offset, 1); // finish hour
                        Buffer.BlockCopy(BitConverter.GetBytes(timeValuesSorted[i].FinishMinute), 0, specArray, 2 + offset, 1); // finish minute
                        // Stop records carry a zero value.
                        Buffer.BlockCopy(BitConverter.GetBytes(0x00), 0, specArray, 3 + offset, 4);
                        offset += 7;
                        idx += 2;
                    }
                }
                else
                    idx++;
            }

            // Fills the rest of the block with 0xFF records, so the written length is always
            // MAX_TIMEVALUES * 7 bytes when idx stays within MAX_TIMEVALUES.
            for (int i = idx; i < MAX_TIMEVALUES; i++)
            {
                Buffer.BlockCopy(new byte[7] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, 0, specArray, offset, 7);
                offset += 7;
            }
        }

        /// <summary>
        /// Reads the array held in the first item of the node. Each element pairs a 4-byte object
        /// id with that object's raw config, and it is sent to the calendar, notification-class or
        /// schedule decoder by object type. Other types are ignored.
        /// </summary>
        private void ExtractObjectsInfoFromXBL(XblNode objectsNode)
        {
            var objectsNodeArray = (XblArray)objectsNode.Items[0];

            for (int i = 0; i < objectsNodeArray.items.Count(); i++)
            {
                var objectIdArray = new byte[4];
                // Only the first 4 bytes of the id field are read.
                Buffer.BlockCopy(objectsNodeArray.items[i][0].rawContent, 0, objectIdArray, 0, 4); // OjbectID raw conent
               
                //*Reverse*//
                Array.Reverse(objectIdArray);
                var objId = BitConverter.ToInt32(objectIdArray, 0);

                // The object type is taken from the object id itself, not from a separate field.
                BacnetType type = (BacnetType)JalvirixBACnet.GetTypeIndexFromObjectID(objId);
                switch (type)
                {
                    case BacnetType.CAL:
                        UpdateCalendarSpecConfigFromXBL(objId, objectsNodeArray.items[i][1].rawContent);
                        break;

                    case BacnetType.NC:
                        UpdateNCSpecConfigFromXBL(objId, objectsNodeArray.items[i][1].rawContent);
                        break;

                    case BacnetType.SCH:
                        UpdateSchedulerSpecConfigFromXBL(objId, objectsNodeArray.items[i][1].rawContent);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Decodes up to 32 entries of 9 bytes each into the calendar whose ObjectID matches. Ids
        /// with no matching calendar are ignored.
        /// </summary>
        private void UpdateCalendarSpecConfigFromXBL(int objectID, byte[] rawContent)
        {
            int maxEntries = 32;
            var idx = _calendars.FindIndex(x => x.ObjectID == objectID);
            if (idx >= 0)
            {
                // Works on a new BACCalendar built from the existing one, and writes it back only
                // at the end.
                var bacCalendar = new BACCalendar(_calendars[idx]);
                List<CalendarEntry> calendarEntriesTemp = bacCalendar.CalEntries.ToList();
                // Existing entries are reused by position so that fields not in the payload, such
                // as Description, carry over.
                bacCalendar.CalEntries = new List<CalendarEntry>();

                for (int i = 0; i < maxEntries; i++)
                {
                    CalendarEntry calEntry;
                    if (calendarEntriesTemp.Count > i)
                        calEntry = calendarEntriesTemp[i];
                    else
                        calEntry = new CalendarEntry();

                    var buffer = new byte[1];
                    // Entry i starts at byte `i * 9`, and its first byte is the type. For example,
                    // entry 3 has its type at byte 27 and its date at bytes 28-31.
                    Buffer.BlockCopy(rawContent, i * 9, buffer, 0, 1);
                    calEntry.Type = buffer[0];

                    switch (calEntry.Type)
                    {
                        // A specific date reads 4 bytes. The range and week fields are reset, with
                        // 0xFF wildcards for month, weekday and week of month.
                        case 0:     // Specific Date
                            buffer = new byte[4];
                            Buffer.BlockCopy(rawContent, i * 9 + 1, buffer, 0, 4);
                            calEntry.SingleDate = GetDateEntryFromArrayXBL(buffer);
                            calEntry.DateFrom = new BacnetDateEntry(); calEntry.DateTo = new BacnetDateEntry();
                            calEntry.Month = 0xFF; calEntry.DayOfWeek = 0xFF; calEntry.WeekMonth = 0xFF;
                            break;

                        // A date range reads the from-date at bytes 1-4 and the to-date at bytes
                        // 5-8 of the entry.
                        case 1:     // Date Range
                            buffer = new byte[4];
                            Buffer.BlockCopy(rawContent, i * 9 + 1, buffer, 0, 4);
                            calEntry.DateFrom = GetDateEntryFromArrayXBL(buffer);

                            buffer = new byte[4];
                            Buffer.BlockCopy(rawContent, i * 9 + 5, buffer, 0, 4);
                            calEntry.DateTo = GetDateEntryFromArrayXBL(buffer);


                            calEntry.SingleDate = new BacnetDateEntry();
                            calEntry.Month = 0xFF; calEntry.DayOfWeek = 0xFF; calEntry.WeekMonth = 0xFF;
                            break;

                        // Week-and-day entries take the month, week of month and day of week from
                        // bytes 1-3.
                        case 2:     // WeekNDay
                            buffer = new byte[1];
                            Buffer.BlockCopy(rawContent, i * 9 + 1, buffer, 0, 1);
                            calEntry.Month = buffer[0];

                            buffer = new byte[1];
                            Buffer.BlockCopy(rawContent, i * 9 + 2, buffer, 0, 1);
                            calEntry.WeekMonth = buffer[0];
                            buffer = new byte[1];
                            Buffer.BlockCopy(rawContent, i * 9 + 3, buffer, 0, 1);
                            calEntry.DayOfWeek = buffer[0];

                            calEntry.SingleDate = new BacnetDateEntry(); calEntry.DateFrom = new BacnetDateEntry(); calEntry.DateTo = new BacnetDateEntry();
                            break;

                        // Any other type byte, including 0xFF, is normalised to 0xFF and the entry
                        // is dropped.
                        default:     // No entry
                            calEntry.Type = 0xFF;
                            break;
                    }

                    if (calEntry.Type != 0xFF)
                    {
                        // An unnamed entry is named by its position in the rebuilt list, so the
                        // third kept entry becomes "Entry_2".
                        if(calEntry.Description == null)
                            calEntry.Description = "Entry_" + bacCalendar.CalEntries.Count;
                        bacCalendar.CalEntries.Add(calEntry);
                    }

                }
                // The calendar is swapped in only after all 32 slots have been read.
                _calendars[idx] = bacCalendar;
            }
        }

        /// <summary>
        /// Layout: bytes 0-2 are priorities, byte 3 is ack-required, and byte 4 is the destination
        /// count. Destinations of 31 bytes each follow from byte 5.
        /// </summary>
        private void UpdateNCSpecConfigFromXBL(int objectID, byte[] rawContent)
        {
            var idx = _NCList.FindIndex(x => x.objectID == objectID);

            if (idx >= 0)
            {
                var ncObj = new NotificationClassObject(_NCList[idx]);
                var priorityArray = new byte[3];
                Buffer.BlockCopy(rawContent, 0, priorityArray, 0, 3);
                // The three priority bytes are reversed, so raw bytes 10, 20, 30 become priority
                // [30, 20, 10].
                Array.Reverse(priorityArray);
                ncObj.priority[0] = priorityArray[0]; ncObj.priority[1] = priorityArray[1]; ncObj.priority[2] = priorityArray[2];

                // Notification AckRequired
                var buffer = new byte[1];
                Buffer.BlockCopy(rawContent, 3, buffer, 0, 1);
                ncObj.ackRequired = buffer[0];

                // Notification BAC Destinations Array
                var previousBacDestinationList = ncObj.bacDestinationArray.ToList(); // save previous configuration
                // The previous destinations are copied out before clearing, so the parser can
                // reuse earlier settings by position.
                ncObj.bacDestinationArray.Clear();

                buffer = new byte[1];
                Buffer.BlockCopy(rawContent, 4, buffer, 0, 1);
                // Destination d starts at `5 + 31 * d`, so the third destination (d = 2) starts at
                // byte 67.
                var number_of_destinations = buffer[0];
                for (int dest = 0; dest < number_of_destinations; dest++)
                {
                    var bacDestination = ParseBACDestinationFromXBL(dest * 31 + 5, rawContent, dest, previousBacDestinationList);

                    // A parsed destination with no name is named by its position in the rebuilt
                    // list.
                    if (bacDestination.Name == null)
                        bacDestination.Name = "BACDestination_" + ncObj.bacDestinationArray.Count;   // to undefined name give it a name
                    ncObj.bacDestinationArray.Add(bacDestination);
                }
                // The updated copy replaces the original entry at the same index.
                _NCList[idx] = ncObj;
            }
        }
        #endregion
    }
}
