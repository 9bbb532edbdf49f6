using System.Collections.Generic;

namespace QuameTix
{
    /// <summary>
    /// Kind of M-Bus signal.
    /// </summary>
    public enum MBUSCode
    {
        /// <summary>
        /// Values run 0 - 6 in declaration order. COMM_ERR, being 0, is also what an unset code
        /// field holds.
        /// </summary>
        COMM_ERR = 0,
        FORCE_BUS_READ = 1,
        CONT_POLLING = 2,
        BUS_ACTIVITY = 3,
        DEV_FORCE_READ = 4,
        DEV_STATUS = 5,
        MEASURE = 6
    }

    /// <summary>
    /// M-Bus scan mode.
    /// </summary>
    public enum MBUSScanMode
    {
        PRIMARY = 1,
        /// <summary>
        /// SECONDARY is 0, so a field of this type left at its default is SECONDARY, not PRIMARY.
        /// The member order does not follow the numbers.
        /// </summary>
        SECONDARY = 0,
        TEST = 2
    }

    /// <summary>
    /// M-Bus meter configured in the project.
    /// </summary>
    public struct MBUSDevice
    {
        public int index;
        public string name;
        public bool enabled;
        public int baudrate;
        public bool isPrimary;
        public int address;
        public int identifier;
        public string manufacturer;
        public int softVersion;
        public int medium;
        public bool disabledMan;
        public bool disabledVersion;
        public bool disabledMedium;
        public int firstIndex;
        public int lastIndex;
        public int idxCommError;
        public int idxStatus;
        public int idxForceDevReading;
    }

    /// <summary>
    /// M-Bus object type.
    /// </summary>
    public struct MBUSObject
    {
        public int deviceIndex;
        public MBUSCode code;
        public int register;
        public int externalID;
        public int configID;
        /// <summary>
        /// List of operations to be performed on data.
        /// </summary>
        public List<ConversionID> operationIDs;
        /// <summary>
        /// List of filters to be performed on data.
        /// </summary>
        public List<ConversionID> filterIDs;
        /// <summary>
        /// The conversion identification number
        /// </summary>
        public int conversionID;
        public bool isVirtual;
        public bool isFixed;
        public bool isGeneral;
    }

    /// <summary>
    /// Meter found while scanning the M-Bus.
    /// </summary>
    public struct MBUSScannedMeter
    {
        public int address;
        public string man;
        public int identifier;
        public int medium;
        public int version;
        public string description;
        public string name;
        /// <summary>
        /// Null on a default MBUSScannedMeter. A scanned meter can list several rates, while
        /// MBUSDevice.baudrate holds a single one.
        /// </summary>
        public List<int> baudrates;
        public bool enabled;
    }
}
