using System;

namespace QuameTix.Protocols.BAC
{
    /// <summary>
    /// Start time and value of one short time slot, to minute resolution.
    /// </summary>
    public class BacShortTimeValue
    {
        public int Type { get; set; }
        public int StartHour { get; set; }
        public int StartMinute { get; set; }
        public float Value { get; set; }
        /// <summary>
        /// Creates a copy of the selected BacShortTimeValue Object
        /// </summary>
        /// <param name="baseObject"></param>
        public BacShortTimeValue(BacShortTimeValue baseObject)
        {
            // Only value-type members, so this copy is fully independent of the source.
            StartHour = baseObject.StartHour;
            StartMinute = baseObject.StartMinute;
            Type = baseObject.Type;
            Value = baseObject.Value;
        }
        /// <summary>
        /// initializes BacShortTimeValue Object
        /// </summary>
        public BacShortTimeValue()
        {
        }
    }
}
