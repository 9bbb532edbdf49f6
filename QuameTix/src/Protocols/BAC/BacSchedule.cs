using System;
using System.Collections.Generic;

namespace QuameTix.Protocols.BAC
{
    /// <summary>
    /// Configuration of one schedule object: default value, effective date range, weekly slots and
    /// exception days.
    /// </summary>
    public class BacSchedule
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int ObjectID { get; set; }
        public BacnetType TypeIndex { get; set; }
        public int BacInstance { get; set; }

        public int ValueType { get; set; }
        public int Priority { get; set; }
        public bool SchedulerDefaultNull { get; set; }
        public float ScheduleDefault { get; set; }
        public BacnetDateEntry EffectiveFrom { get; set; }
        public BacnetDateEntry EffectiveTo { get; set; }
        public List<BacExceptionEvent> ExceptionEventList { get; set; }

        public List<int> ObjIds { get; set; }

        public BacWeeklySchedule WeekSchedule { get; set; }
        /// <summary>
        /// Returns a copy of the schedule
        /// </summary>
        /// <param name="baseObject">Object to be copied</param>
        public BacSchedule(BacSchedule baseObject)
        {
            // The copy deep-copies the exception list, the id list and the weekly schedule, but
            // EffectiveFrom and EffectiveTo are assigned as references, not cloned.
            BacInstance = baseObject.BacInstance;
            Description = baseObject.Description;
            EffectiveFrom = baseObject.EffectiveFrom;
            EffectiveTo = baseObject.EffectiveTo;
            ExceptionEventList = new List<BacExceptionEvent>();
            foreach (BacExceptionEvent bevent in baseObject.ExceptionEventList)
            {
                ExceptionEventList.Add(new BacExceptionEvent(bevent));
            }
            Name = baseObject.Name;
            ObjectID = baseObject.ObjectID;
            ObjIds = new List<int>();
            // A null ObjIds on the source, as left by the parameterless constructor, yields an
            // empty list.
            foreach (int iID in baseObject.ObjIds ?? new List<int>())
            {
                ObjIds.Add(iID);
            }
            Priority = baseObject.Priority;
            ScheduleDefault = baseObject.ScheduleDefault;
            SchedulerDefaultNull = baseObject.SchedulerDefaultNull;
            TypeIndex = baseObject.TypeIndex;
            ValueType = baseObject.ValueType;
            // Needs a non-null WeekSchedule on the source; the parameterless constructor
            // guarantees one.
            WeekSchedule = new BacWeeklySchedule(baseObject.WeekSchedule);
        }
        /// <summary>
        /// initializes class with default values and lists
        /// </summary>
        public BacSchedule()
        {
            // ObjIds stays null here; a copy of a fresh instance gets an empty id list.
            WeekSchedule = new BacWeeklySchedule();
            EffectiveFrom = new BacnetDateEntry();
            EffectiveTo = new BacnetDateEntry();
            ExceptionEventList = new List<BacExceptionEvent>();
        }
    }
}
