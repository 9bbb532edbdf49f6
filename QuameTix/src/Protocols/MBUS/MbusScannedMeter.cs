/*
 * Holds what a bus scan reported for one meter. RepeatedMeter treats two meters as the same when
 * medium, version, man and identifier are equal. CopyTo, CopyFrom and the copy constructor copy
 * all nine fields.
 */
using System.Collections.Generic;

namespace QuameTix.Protocols.MBUS
{
    public class MbusScannedMeter
    {
        public int address;
        public string man;

        public string identifier;
        public int medium;
        public int version;

        public string description;
        public string name;
        /// <summary>
        /// Every copy path assigns this list by reference, so copies share one baudrates list with
        /// their source.
        /// </summary>
        public List<int> baudrates;
        public bool enabled;

        public MbusScannedMeter CopyTo()
        {
            return new MbusScannedMeter()
            {
                version = this.version,
                name = this.name,
                medium = this.medium,
                man = this.man,
                identifier = this.identifier,
                enabled = this.enabled,
                description = this.description,
                baudrates = this.baudrates,
                address = this.address,
            };
        }

        public void CopyFrom(MbusScannedMeter baseObject)
        {
            this.address = baseObject.address;
            this.baudrates = baseObject.baudrates;
            this.description = baseObject.description;
            this.enabled = baseObject.enabled;
            this.identifier = baseObject.identifier;
            this.man = baseObject.man;
            this.medium = baseObject.medium;
            this.name = baseObject.name;
            this.version = baseObject.version;
        }

        public MbusScannedMeter(MbusScannedMeter baseObject)
        {
            CopyFrom(baseObject);
        }

        public MbusScannedMeter()
        {
        }
    }
}
