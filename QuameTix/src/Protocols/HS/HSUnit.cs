/*
 * Holds one unit's index, description, enabled flag, type and indoor/outdoor unit numbers, and
 * copies all six fields field by field, either into a new instance or from another instance.
 */
using QuameTix.Common;

namespace QuameTix.Protocols.HS
{
    public class HsUnit
    {
        public int idx;
        public string description;
        public bool enabled;
        public HsUnitType type;
        public int indoorUnit;
        public int outdoorUnit;

        /// <summary>
        /// Builds and returns a new instance carrying the same six values, leaving this one
        /// untouched, so edits to the result never reach the source.
        /// </summary>
        public HsUnit CopyTo()
        {
            return new HsUnit
            {
                type = type,
                idx = idx,
                indoorUnit = indoorUnit,
                outdoorUnit = outdoorUnit,
                description = description,
                enabled = enabled
            };
        }
        /// <summary>
        /// Overwrites every field of this instance from baseObject; a null argument throws
        /// NullReferenceException on the first read.
        /// </summary>
        public void CopyFrom(HsUnit baseObject)
        {
            this.type = baseObject.type;
            this.idx = baseObject.idx;
            this.indoorUnit = baseObject.indoorUnit;
            this.outdoorUnit = baseObject.outdoorUnit;
            this.description = baseObject.description;
            this.enabled = baseObject.enabled;
        }

        public HsUnit(HsUnit baseObject)
        {
            CopyFrom(baseObject);
        }
        
        public HsUnit()
        {
        }
    }
}
