/*
 * Holds a named time slot with a start time, an optional end time flagged by hasEndTime, a float
 * value, a week day number and a WPF CalendarItem. CopyTo builds a new instance and CopyFrom
 * overwrites this one, both copying all eleven fields.
 */
namespace QuameTix.Protocols.BAC
{
    public class TimeValue
    {
        public string name;
        public int startHour;
        public int startMinute;
        public int startSecond;
        /// <summary>
        /// The end fields are copied whatever this flag holds.
        /// </summary>
        public bool hasEndTime;
        public int endHour;
        public int endMinute;
        public int endSecond;
        public float value;
        public int weekDay;
        /// <summary>
        /// CopyTo and CopyFrom copy only the reference, so a copy and its source point to the same
        /// CalendarItem control.
        /// </summary>
        public System.Windows.Controls.Primitives.CalendarItem calItem;

        public TimeValue CopyTo()
        {
            return new TimeValue { 
                weekDay = this.weekDay, value = this.value, startSecond = this.startSecond, 
                startMinute = this.startMinute, startHour = this.startHour, name = this.name, 
                hasEndTime = this.hasEndTime, endSecond = this.endSecond, calItem = this.calItem, 
                endHour = this.endHour, endMinute = this.endMinute 
            };
        }

        public void CopyFrom(TimeValue baseObject)
        {
            this.calItem = baseObject.calItem;
            this.endHour = baseObject.endHour;
            this.endMinute = baseObject.endMinute;
            this.endSecond = baseObject.endSecond;
            this.hasEndTime = baseObject.hasEndTime;
            this.name = baseObject.name;
            this.startHour = baseObject.startHour;
            this.startMinute = baseObject.startMinute;
            this.startSecond = baseObject.startSecond;
            this.value = baseObject.value;
            this.weekDay = baseObject.weekDay;
        }

        public TimeValue(TimeValue baseObject)
        {
            this.CopyFrom(baseObject);
        }

        public TimeValue()
        {
        }
    }
}
