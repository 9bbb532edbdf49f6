/*
 * Holds a start hour and minute with a type number and a float value. CopyTo returns a new
 * instance with the same four fields, CopyFrom overwrites this one, and the copy constructor
 * reuses CopyFrom.
 */
namespace QuameTix.Protocols.BAC
{
    public class ShortTimeValue
    {
        public int type;
        public int startHour;
        public int startMinute;
        public float value;

        public ShortTimeValue CopyTo()
        {
            return new ShortTimeValue { 
                value = this.value, type = this.type, startMinute = this.startMinute, 
                startHour = this.startHour 
            };
        }

        public void CopyFrom(ShortTimeValue baseObject)
        {
            this.startHour = baseObject.startHour;
            this.startMinute = baseObject.startMinute;
            this.type = baseObject.type;
            this.value = baseObject.value;
        }

        /// <summary>
        /// A null baseObject throws when CopyFrom reads its fields.
        /// </summary>
        public ShortTimeValue(ShortTimeValue baseObject)
        {
            this.CopyFrom(baseObject);
        }

        public ShortTimeValue()
        {
        }
    }
}
