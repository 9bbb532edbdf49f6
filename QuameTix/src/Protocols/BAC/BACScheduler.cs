/*
 * Holds the settings of one BACnet schedule object as public fields and copies them between
 * instances. CopyTo, CopyFrom and the copy constructor each assign field by field. As a result,
 * the exception event list and the object id list end up shared by the original and the copy, not
 * duplicated.
 */
namespace QuameTix.Protocols.BAC
{
    using QuameTix.Protocols.BAC.Internal;
    using System;
    using System.Collections.Generic;

    public class BACScheduler
    {
        public string name;
        public string description;
        public int objectID;
        public BacnetType typeIndex;
        public int bacInstance;
        public int valueType;
        public int priority;
        public bool schedulerDefaultNull;
        public float schedulerDefault;
        public DateEntry effectiveFrom;
        public DateEntry effectiveTo;
        public List<ExceptionEvent> exceptionEventList;
        /// <summary>
        /// The parameterless constructor does not create this list, so it stays null until a caller
        /// sets it.
        /// </summary>
        public List<int> objIds;
        public WeeklyScheduler weekSchedule;

        /// <summary>
        /// Returns a new scheduler that holds every field of this one. The object initializer runs
        /// after the parameterless constructor, so the week schedule, dates and exception list that
        /// constructor creates are replaced by this scheduler's own.
        /// </summary>
        public BACScheduler CopyTo()
        {
            return new BACScheduler { 
                weekSchedule = this.weekSchedule, valueType = this.valueType, typeIndex = this.typeIndex, 
                schedulerDefaultNull = this.schedulerDefaultNull, schedulerDefault = this.schedulerDefault, priority = this.priority, 
                objIds = this.objIds, objectID = this.objectID, bacInstance = this.bacInstance, description = this.description, 
                effectiveFrom = this.effectiveFrom, effectiveTo = this.effectiveTo, exceptionEventList = this.exceptionEventList, name = this.name 
            };
        }

        public void CopyFrom(BACScheduler baseObject)
        {
            this.bacInstance = baseObject.bacInstance;
            this.description = baseObject.description;
            this.effectiveFrom = baseObject.effectiveFrom;
            this.effectiveTo = baseObject.effectiveTo;
            this.exceptionEventList = baseObject.exceptionEventList;
            this.name = baseObject.name;
            this.objectID = baseObject.objectID;
            this.objIds = baseObject.objIds;
            this.priority = baseObject.priority;
            this.schedulerDefault = baseObject.schedulerDefault;
            this.schedulerDefaultNull = baseObject.schedulerDefaultNull;
            this.typeIndex = baseObject.typeIndex;
            this.valueType = baseObject.valueType;
            this.weekSchedule = baseObject.weekSchedule;
        }

        /// <summary>
        /// Takes every field from baseObject, which must not be null. Unlike the parameterless
        /// constructor, it creates no week schedule, dates or exception list of its own.
        /// </summary>
        public BACScheduler(BACScheduler baseObject)
        {
            this.CopyFrom(baseObject);
        }

        /// <summary>
        /// Starts with an empty week schedule, dates and exception list. Name, description and
        /// objIds stay null, and the numbers stay zero.
        /// </summary>
        public BACScheduler()
        {
            this.weekSchedule = new WeeklyScheduler();
            this.effectiveFrom = new DateEntry();
            this.effectiveTo = new DateEntry();
            this.exceptionEventList = new List<ExceptionEvent>();
        }
    }
}
