using System;
using System.Collections.Generic;

namespace QuameTix
{
    /// <summary>
    /// This is a struct, so copies share the same operationIDs and filterIDs lists, and both lists
    /// are null until assigned.
    /// </summary>
    public struct HIObject
    {
        public int unitID;
        public int OUid;
        /// <summary>
        /// A short holds only -32768 to 32767.
        /// </summary>
        public short externalID;
        public int configID;
        public bool useLinkTable;
        public List<ConversionID> operationIDs;
        public List<ConversionID> filterIDs;
        public int conversionID;
        public bool isVirtual;
        public bool isFixed;
        public bool isStatus;
        public bool isIndoorSignal;
        public int signalIndex;
        public int signalSpecIndex;
    }

    /// <summary>
    /// This is a struct, so a default instance has enabled false and a null description.
    /// </summary>
    public struct HIUnit
    {
        public int idx;                         // index of HIUnit list
        public string description;              // description of HIUnit
        public bool enabled;                    // HIUnit Enabled or not
        public SMUnitType type;                 // SMUnitType for this HIunit
        public int indoorUnit;                  // Index of the indoor unit which this unit relates to.
        public int outdoorUnit;                 // Index of the outdoor unit which this unit relates to.
    }

    public enum HIUnitType
    {
        /// <summary>
        /// NOT_DEF is zero, so a default-initialised field means no type is set.
        /// </summary>
        NOT_DEF = 0,			// NOT DEFINED
        IU = 1,                 // Indoor Unit
        HE = 2,                 // Heat Exchange
        HT = 3,                 // Heat pump
        AHU = 4,                // Air Handling Unit
        ERV = 5,                // Energy Recovery Ventilator
        ERV_PLUS = 6,           // Energy Recovery Ventilator
        EHS = 7,                // Water Heater Unit (domestic hot water)
        CHILLER = 8,            // Water Chiller
        OU = 9,                 // Outdoor Unit
    }

    /// <summary>
    /// A default instance is disabled.
    /// </summary>
    public struct TemperatureSensor
    {
        public bool enabled;
    }

    public struct Units
    {
        public int index;
        public string description;
    }

}
