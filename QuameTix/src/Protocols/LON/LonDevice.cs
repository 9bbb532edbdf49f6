/*
 * Holds one device's settings as public fields. CopyTo builds a new instance from this one, and
 * CopyFrom and the copy constructor fill this instance from another; all three carry over all
 * eight fields.
 */
namespace QuameTix.Protocols.LON
{
    public class LonDevice
    {
        public int index;

        public byte[] neuronID;
        public int node;
        public int subnet;

        public string name;

        public bool useLinkTables;
        public int idxCommError;
        public bool enabled;

        /// <summary>
        /// neuronID is copied by reference, so changing its bytes through either instance changes
        /// both.
        /// </summary>
        public LonDevice CopyTo()
        {
            return new LonDevice
            {
                subnet = subnet,
                node = node,
                neuronID = neuronID,
                name = name,
                index = index,
                idxCommError = idxCommError,
                useLinkTables = useLinkTables,
                enabled = enabled
            };
        }
        public void CopyFrom(LonDevice baseObject)
        {
            enabled = baseObject.enabled;
            idxCommError = baseObject.idxCommError;
            index = baseObject.index;
            name = baseObject.name;
            neuronID = baseObject.neuronID;
            node = baseObject.node;
            subnet = baseObject.subnet;
            useLinkTables = baseObject.useLinkTables;
        }
        /// <summary>
        /// Delegates to CopyFrom, so a null argument throws NullReferenceException before any field
        /// is set.
        /// </summary>
        public LonDevice(LonDevice baseObject)
        {
            CopyFrom(baseObject);
        }

        public LonDevice()
        {
        }
    }
}
