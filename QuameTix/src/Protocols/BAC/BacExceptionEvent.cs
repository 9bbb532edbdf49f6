/*
 * Describes one schedule exception: the dates it applies to (a single date, a from/to range, or
 * month, week-of-month and weekday numbers), the time values it sets, a calendar id and a
 * priority. The copy constructor copies each property. It gives the copy its own TimeValues list
 * filled with new BacTimeValue objects. The date entries are assigned directly, without a copy
 * routine.
 */
using System;
using System.Collections.Generic;

namespace QuameTix.Protocols.BAC
{
    public class BacExceptionEvent
    {
        public string Name { get; set; }
        public int Index { get; set; }
        public ExceptionType Type { get; set; }
        public BacnetDateEntry SingleDate { get; set; }
        public BacnetDateEntry DateFrom { get; set; }
        public BacnetDateEntry DateTo { get; set; }
        public int Month { get; set; }
        public int WeekMonth { get; set; }
        public int WeekDay { get; set; }

        public int CalendarId { get; set; }
        public List<BacTimeValue> TimeValues { get; set; }
        public int ExceptionPriority { get; set; }
        public BacExceptionEvent(BacExceptionEvent baseObject)
        {
            CalendarId = baseObject.CalendarId;
            SingleDate = baseObject.SingleDate;
            DateFrom = baseObject.DateFrom;
            DateTo = baseObject.DateTo;
            ExceptionPriority = baseObject.ExceptionPriority;
            Index = baseObject.Index;
            Month = baseObject.Month;
            Name = baseObject.Name;
            // A new list is always created, so a source whose TimeValues is null gives an empty
            // list, not null.
            TimeValues = new List<BacTimeValue>();
            // The source TimeValues may be null; the parameterless constructor leaves it
            // null.
            if (baseObject.TimeValues != null)
            foreach (BacTimeValue btv in baseObject.TimeValues)
            {
                // Each entry is rebuilt by the BacTimeValue copy constructor, so editing the
                // copy's entries leaves the source's entries unchanged.
                TimeValues.Add(new BacTimeValue(btv));
            }
            Type = baseObject.Type;
            WeekDay = baseObject.WeekDay;
            WeekMonth = baseObject.WeekMonth;
        }
        public BacExceptionEvent()
        {

        }
    }
}
