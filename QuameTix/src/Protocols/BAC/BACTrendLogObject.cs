/*
 * Holds the settings of one BACnet trend log object as public fields and copies them between
 * instances. CopyTo, CopyFrom and the copy constructor assign each field in turn, so the objIds
 * list is shared by the original and the copy.
 */
namespace QuameTix.Protocols.BAC
{
    using System;
    public class BACTrendLog
    {
        public string name;
        public string description;
        public int objectID;
        public BacnetType typeIndex;
        public int bacInstance;
        public int trendMode;
        public bool enabled;
        public bool validAlways;
        public System.DateTime startTime;
        public System.DateTime stopTime;
        public int interval;
        public float COVIncrement;
        public bool stopFull;
        /// <summary>
        /// No constructor here creates this list, so it is null until a caller sets it.
        /// </summary>
        public System.Collections.Generic.List<int> objIds;

        /// <summary>
        /// Builds a new trend log with an object initializer that lists every field of this one.
        /// </summary>
        public BACTrendLog CopyTo()
        {
            return new BACTrendLog { 
                validAlways = this.validAlways, typeIndex = this.typeIndex, 
                trendMode = this.trendMode, stopTime = this.stopTime, stopFull = this.stopFull, startTime = this.startTime, 
                objIds = this.objIds, objectID = this.objectID, bacInstance = this.bacInstance, 
                COVIncrement = this.COVIncrement, description = this.description, enabled = this.enabled, interval = this.interval, name = this.name 
            };
        }

        public void CopyFrom(BACTrendLog baseObject)
        {
            this.bacInstance = baseObject.bacInstance;
            this.COVIncrement = baseObject.COVIncrement;
            this.description = baseObject.description;
            this.enabled = baseObject.enabled;
            this.interval = baseObject.interval;
            this.name = baseObject.name;
            this.objectID = baseObject.objectID;
            this.objIds = baseObject.objIds;
            this.startTime = baseObject.startTime;
            this.stopFull = baseObject.stopFull;
            this.stopTime = baseObject.stopTime;
            this.trendMode = baseObject.trendMode;
            this.typeIndex = baseObject.typeIndex;
            this.validAlways = baseObject.validAlways;
        }

        /// <summary>
        /// Copies every field from baseObject, which must not be null.
        /// </summary>
        public BACTrendLog(BACTrendLog baseObject)
        {
            this.CopyFrom(baseObject);
        }

        /// <summary>
        /// Leaves every field at its default: strings and objIds null, numbers zero, flags false,
        /// and start and stop times at DateTime.MinValue.
        /// </summary>
        public BACTrendLog()
        {
        }
    }
}
