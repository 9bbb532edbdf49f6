/*
 * Holds KNX auto-enumeration settings, a start address and a level, on top of the members
 * inherited from AutoEnumStruct. It copies Increment, Level, StartAddress and ObjectCount between
 * instances, either into a new object through CopyTo or onto an existing one through CopyFrom.
 */
using QuameTix.Common;
using QuameTix.Common.Models;
using System;

namespace QuameTix.Protocols.KNX
{
    [Serializable]
    public class KnxAutoEnumStruct : AutoEnumStruct, IModel<KnxAutoEnumStruct>
    {

        /// <summary>
        /// Static, so the value is shared by every instance and is not carried over by CopyTo or
        /// CopyFrom.
        /// </summary>
        public static Int32 StartIndex { get; private set; }

        public int StartAddress { get; set; }

        public int Level { get; set; }

        public KnxAutoEnumStruct(KnxAutoEnumStruct baseObject)
        {
            CopyFrom(baseObject);
        }
        public KnxAutoEnumStruct()
        {

        }

        public KnxAutoEnumStruct CopyTo()
        {
            return new KnxAutoEnumStruct
            {
                Increment = Increment,
                Level = Level,
                StartAddress = StartAddress,
                ObjectCount = ObjectCount
            };
        }

        /// <summary>
        /// Reads baseObject's members directly, so a null argument throws NullReferenceException.
        /// This applies to the copy constructor as well, since it calls this method.
        /// </summary>
        public void CopyFrom(KnxAutoEnumStruct baseObject)
        {
            Increment = baseObject.Increment;
            Level = baseObject.Level;
            StartAddress = baseObject.StartAddress;
            ObjectCount = baseObject.ObjectCount;
        }




    }
}
