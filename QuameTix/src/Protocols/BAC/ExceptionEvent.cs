/*
 * Holds one exception event of a BACnet schedule as public fields and copies them between
 * instances. CopyTo, CopyFrom and the copy constructor assign field by field, so the timeValues
 * list and the date entries are shared by the original and the copy.
 */
namespace QuameTix.Protocols.BAC
{
    using QuameTix.Protocols.BAC.Internal;
    using System;
    using System.Collections.Generic;
    public class ExceptionEvent
    {
        public string name;
        public int id;
        public ExceptionType type;
        public DateEntry date;
        public DateEntry dateFrom;
        public DateEntry dateTo;
        public int month;
        public int weekMonth;
        public int weekDay;
        public int calendarID;
        /// <summary>
        /// The parameterless constructor does not create this list, so it is null until a caller
        /// sets it.
        /// </summary>
        public List<TimeValue> timeValues;
        public int exceptionPriority;

        /// <summary>
        /// Builds the copy with an object initializer that lists all twelve fields, the same set
        /// that CopyFrom assigns.
        /// </summary>
        public ExceptionEvent CopyTo()
        {
            return new ExceptionEvent { 
                weekMonth = this.weekMonth, weekDay = this.weekDay, type = this.type, 
                timeValues = this.timeValues, name = this.name, month = this.month, id = this.id, 
                exceptionPriority = this.exceptionPriority, calendarID = this.calendarID, 
                date = this.date, dateFrom = this.dateFrom, dateTo = this.dateTo 
            };
        }

        public void CopyFrom(ExceptionEvent baseObject)
        {
            this.calendarID = baseObject.calendarID;
            this.date = baseObject.date;
            this.dateFrom = baseObject.dateFrom;
            this.dateTo = baseObject.dateTo;
            this.exceptionPriority = baseObject.exceptionPriority;
            this.id = baseObject.id;
            this.month = baseObject.month;
            this.name = baseObject.name;
            this.timeValues = baseObject.timeValues;
            this.type = baseObject.type;
            this.weekDay = baseObject.weekDay;
            this.weekMonth = baseObject.weekMonth;
        }

        /// <summary>
        /// Copies every field from baseObject, which must not be null.
        /// </summary>
        public ExceptionEvent(ExceptionEvent baseObject)
        {
            this.CopyFrom(baseObject);
        }

        /// <summary>
        /// Leaves every field at its default: name and timeValues null, and the numbers zero.
        /// </summary>
        public ExceptionEvent()
        {
        }
    }
}
