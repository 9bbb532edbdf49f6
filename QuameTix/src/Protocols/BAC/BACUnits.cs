/*
 * Holds a unit's index and description. CopyTo returns a new instance built by the copy
 * constructor, which uses CopyFrom to copy both fields.
 */
namespace QuameTix.Protocols.BAC
{
    /// <summary>
    /// Defines a class to handle BAC units
    /// </summary>
    public class BACUnits
    {
        public int index;
        public string description;

        public BACUnits CopyTo()
        {
            return new BACUnits(this);
        }

        /// <summary>
        /// Overwrites both fields with the argument's values. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public void CopyFrom(BACUnits baseObject)
        {
            this.description = baseObject.description;
            this.index = baseObject.index;
        }

        public BACUnits(BACUnits baseObject)
        {
            CopyFrom(baseObject);
        }

        public BACUnits()
        {

        }
    }
}
