/*
 * One entry of a BACnet broadcast distribution table: address, port, mask, description and two
 * flags. CopyTo, CopyFrom and the copy constructor all copy the same six fields.
 */
namespace QuameTix.Protocols.BAC
{
    public class BDTObject
    {
        public bool fixedBDT;
        public string ipAddress;
        public int port;
        public string mask;
        public string description;
        public bool isEnabled;

        public BDTObject CopyTo()
        {
            return new BDTObject
            {
                mask = this.mask, port = this.port, isEnabled = this.isEnabled, 
                ipAddress = this.ipAddress, fixedBDT = this.fixedBDT, description = this.description
            };
        }

        public void CopyFrom(BDTObject baseObject)
        {
            this.description = baseObject.description;
            this.fixedBDT = baseObject.fixedBDT;
            this.ipAddress = baseObject.ipAddress;
            this.isEnabled = baseObject.isEnabled;
            this.mask = baseObject.mask;
            this.port = baseObject.port;
        }

        /// <summary>
        /// baseObject must not be null; its six fields are copied one by one.
        /// </summary>
        public BDTObject(BDTObject baseObject)
        {
            this.CopyFrom(baseObject);
        }

        public BDTObject()
        {
        }
    }
}
