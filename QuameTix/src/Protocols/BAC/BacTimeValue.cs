/*
 * Holds one timed value: a start time, a finish time that counts only when HasEndTime is set, the
 * value, a weekday number and a linked WPF CalendarItem. The copy constructor copies every
 * property one by one.
 */
namespace QuameTix.Protocols.BAC
{
    public class BacTimeValue
    {
        public string Name { get; set; }
        public int StartHour { get; set; }
        public int StartMinute { get; set; }
        public int StartSecond { get; set; }
        public bool HasEndTime { get; set; }
        public int FinishHour { get; set; }
        public int FinishMinute { get; set; }
        public int FinishSecond { get; set; }
        public float Value { get; set; }
        public int WeekDay { get; set; }
        public System.Windows.Controls.Primitives.CalendarItem CalendarItem { get; set; }
        /// <summary>
        /// Returns a copy of the Bac Time Value object
        /// </summary>
        /// <param name="baseObject"></param>
        public BacTimeValue(BacTimeValue baseObject)
        {
            // CalendarItem is a WPF control, which is a reference type, so the copy and the source
            // point at the same control instance.
            CalendarItem = baseObject.CalendarItem;
            FinishHour = baseObject.FinishHour;
            FinishMinute = baseObject.FinishMinute;
            FinishSecond = baseObject.FinishSecond;
            HasEndTime = baseObject.HasEndTime;
            Name = baseObject.Name;
            StartHour = baseObject.StartHour;
            StartMinute = baseObject.StartMinute;
            StartSecond = baseObject.StartSecond;
            Value = baseObject.Value;
            WeekDay = baseObject.WeekDay;
        }
        /// <summary>
        /// Initializes Bac Time Value object
        /// </summary>
        public BacTimeValue()
        {
            
        }
    }
}
