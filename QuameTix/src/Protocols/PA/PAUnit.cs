/*
 * Holds one PA unit's eight settings and copies them field by field: CopyTo into a new instance,
 * CopyFrom into this one, and the copy constructor through CopyFrom.
 */
namespace QuameTix.Protocols.PA
{
    public class PAUnit
    {
        public bool enabled;
        public int idx;
        public int indoorUnit;
        public int outdoorUnit;
        public string description;
        public bool isMaster;
        public string ccAddress;
        public PAUnitType type;

        /// <summary>
        /// Returns a new object with the fields copied.
        /// </summary>
        public PAUnit CopyTo()
        {
            var newObj = new PAUnit()
            {
                enabled = this.enabled,
                idx = this.idx,
                indoorUnit = this.indoorUnit,
                outdoorUnit = this.outdoorUnit,
                description = this.description,
                isMaster = this.isMaster,
                ccAddress = this.ccAddress,
                type = this.type
            };

            return newObj;
        }

        /// <summary>
        /// CopyTo and CopyFrom list the same eight fields. A field added to the class must be added
        /// to both, or copies will silently keep its default or old value.
        /// </summary>
        public void CopyFrom(PAUnit baseObject)
        {
            this.enabled = baseObject.enabled;
            this.idx = baseObject.idx;
            this.indoorUnit = baseObject.indoorUnit;
            this.outdoorUnit = baseObject.outdoorUnit;
            this.description = baseObject.description;
            this.isMaster = baseObject.isMaster;
            this.ccAddress = baseObject.ccAddress;
            this.type = baseObject.type;
        }

        /// <summary>
        /// A null baseObject throws NullReferenceException inside CopyFrom.
        /// </summary>
        public PAUnit(PAUnit baseObject)
        {
            CopyFrom(baseObject);
        }

        public PAUnit()
        {
        }
    }
}
