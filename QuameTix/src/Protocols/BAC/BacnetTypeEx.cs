/*
 * Maps BacnetType members to display names; the constructor fills the entries. Two static GetEnum
 * overloads map an int or a member name back to a BacnetType. Each lookup builds a fresh instance
 * and scans its keys, so only members added in the constructor can be found. The operators test
 * whether a name or a member is present in a given instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuameTix.Protocols.BAC
{
    /// <summary>
    /// Enhanced version of dictionary to map Bacnet types enumerator to text values
    /// </summary>
    public class BacnetTypeEx : Dictionary<BacnetType, string>
    {
        /// <summary>
        /// Returns the entry count, so every unmodified instance hashes to 17. This agrees with
        /// Equals, which compares references.
        /// </summary>
        public override int GetHashCode()
        {
            return Count;
        }
        /// <summary>
        /// Returns the Bacnet Enumeration associated with a value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static BacnetType GetEnum(int value)
        {
            BacnetTypeEx bacType = new BacnetTypeEx();

            // If no listed key has this value, FirstOrDefault returns default(BacnetType), which
            // is 0.
            return bacType.Keys.FirstOrDefault(o => (int)o == value);
        }
        /// <summary>
        /// Returns the Bacnet Enumeration associated with a descriptor
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static BacnetType GetEnum(string value)
        {
            BacnetTypeEx bacType = new BacnetTypeEx();
            // Compares enum member names, such as "AI", not display texts such as "Analog Input".
            // The comparison is case-sensitive.
            return bacType.Keys.FirstOrDefault(o => o.ToString() == value);
        }
        public override bool Equals(object obj)
        {
            // None of the declared operators takes two BacnetTypeEx operands, so this == compares
            // references. An argument of any other type throws InvalidCastException.
            return this == (BacnetTypeEx)obj;
        }
        /// <summary>
        /// Tests whether the text is one of the map's display values; for example, "Analog Input"
        /// == map is true. A null map throws NullReferenceException.
        /// </summary>
        public static bool operator ==(string descriptor, BacnetTypeEx classe)
        {
            return classe.ContainsValue(descriptor);
        }
        public static bool operator !=(string descriptor, BacnetTypeEx classe)
        {
            return !classe.ContainsValue(descriptor);
        }
        public static bool operator ==(BacnetType enumValue, BacnetTypeEx classe)
        {
            return classe.ContainsKey(enumValue);
        }
        public static bool operator !=(BacnetType enumValue, BacnetTypeEx classe)
        {
            return !classe.ContainsKey(enumValue);
        }
        /// <summary>
        /// Initializes the dictionary mapping values
        /// </summary>
        public BacnetTypeEx()
        {
            // Dictionary.Add throws on a duplicate key, so each member may be added only once.
            Add(BacnetType.AI, "Analog Input");
            Add(BacnetType.AO, "Analog Output");
            Add(BacnetType.AV, "Analog Value");
            Add(BacnetType.BI, "Binary Input");
            Add(BacnetType.BO, "Binary Output");
            Add(BacnetType.BV, "Binary Value");
            Add(BacnetType.CAL, "Calendar");
            Add(BacnetType.DEV, "Device");
            Add(BacnetType.LOOP, "Loop");
            Add(BacnetType.MI, "Multistate Input");
            Add(BacnetType.MO, "Multistate Output");
            Add(BacnetType.MV, "Multistate Value");
            Add(BacnetType.NC, "Notification Class");
            Add(BacnetType.SCH, "Schedule");
            Add(BacnetType.TL_S, "Single Trend Log");
            Add(BacnetType.ACCUM, "Acumulator");
            Add(BacnetType.TL_M, "Multiple Trend Log");
        }
    }
}
