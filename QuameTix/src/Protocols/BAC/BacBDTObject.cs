/*
 * Holds one entry's address settings (Ip, Port, Mask), a description and two flags, with a copy
 * constructor that copies all six properties one by one.
 */
namespace QuameTix.Protocols.BAC
{
    public class BacBDTObject
    {
        /// <summary>
        /// All six properties are value types or immutable strings, so later changes to the copy
        /// never reach the source.
        /// </summary>
        public BacBDTObject(BacBDTObject baseObject)
        {
            Description = baseObject.Description;
            FixedBDT = baseObject.FixedBDT;
            Ip = baseObject.Ip;
            Enabled = baseObject.Enabled;
            Mask = baseObject.Mask;
            Port = baseObject.Port;
        }
        public bool FixedBDT
        {
            get;
            set;
        }
        public string Ip
        {
            get;
            set;
        }
        public int Port
        {
            get;
            set;
        }
        public string Mask
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }
        public bool Enabled
        {
            get;
            set;
        }

        public BacBDTObject()
        {
        }
    }
}
