/*
 * Holds one device's data as public fields with no behaviour: its refrigerant system, an indoor or
 * outdoor flag, unit number, capacity, several text fields, a master link and a list of extra
 * parameters.
 */
using System;
using System.Collections.Generic;

namespace QuameTix.Protocols.FJ
{
    public struct ScannedVrfDevice
    {
        public int refrigerantID;
        public bool isIndoor;
        public int unitID;
        public int capacity_hp;

        public String master_slave;
        public String system_type;
        public String rcg_addr;
        public String rcg_unit;
        public String display_icon;
        public String capacity_iu;
        public String rb_ga;

        public String modelName;

        public bool enabled;
        public bool isMaster;
        public int masterID;

        public List<FJAirUnitParam> extraParameters;
    }
}
