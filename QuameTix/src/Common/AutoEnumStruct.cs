using System;

namespace QuameTix.Common
{
    /// <summary>
    /// Settings of an automatic enumeration of the signals table: the value given to the first
    /// selected row, the step between rows and the highest value allowed.
    /// </summary>
    [Serializable]
    public class AutoEnumStruct
    {
        public int StartIndex { get; set; }

        public int Increment { get; set; }

        public int MaxValue { get; set; }

        /// <summary>
        /// Number of objects numbered per row.
        /// </summary>
        public int ObjectCount { get; set; }

        public AutoEnumStruct()
        {
        }

        public AutoEnumStruct(AutoEnumStruct baseObject)
        {
            StartIndex = baseObject.StartIndex;
            Increment = baseObject.Increment;
            MaxValue = baseObject.MaxValue;
            ObjectCount = baseObject.ObjectCount;
        }
    }
}
