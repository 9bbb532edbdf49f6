namespace QuameTix.Protocols.BAC
{
    /// <summary>
    /// BACnet object types. Each value is the standard's object type number, the one packed above
    /// the 22 instance bits of an object identifier (see JalvirixBACnet.GetObjectID) and shown
    /// before ':' in the types combo ("2: AV").
    /// </summary>
    public enum BacnetType
    {
        AI = 0,
        AO = 1,
        AV = 2,
        BI = 3,
        BO = 4,
        BV = 5,
        CAL = 6,
        DEV = 8,
        LOOP = 12,
        MI = 13,
        MO = 14,
        NC = 15,
        SCH = 17,
        MV = 19,
        TL_S = 20,
        ACCUM = 23,
        TL_M = 27,
        /// <summary>
        /// A type number the program does not handle (the 10-bit type field's last value).
        /// </summary>
        UNKNOWN = 1023
    }

    /// <summary>
    /// Kind of recipient of a notification class destination or of a client device's address.
    /// The combos list them in this order, and the XBL destination byte is 0 for a device and 1
    /// for an address (the older project format stored the same as a boolean).
    /// </summary>
    public enum BacRecipientType
    {
        DEVICE = 0,
        ADDRESS_IP = 1,
        ADDRESS_MSTP = 2,
        ADDRESS_OTHER = 3,

        /// <summary>No address: the recipient is a device, given by its instance.</summary>
        NONE = DEVICE,
        DEVICE_INSTANCE = DEVICE,
        IP = ADDRESS_IP,
        MSTP = ADDRESS_MSTP,
        OTHER = ADDRESS_OTHER
    }

    /// <summary>
    /// How the devices found by the BACnet discovery go into the project: added to the list, in
    /// place of the list (the project's signals are removed and the found objects created), or
    /// assigned to the user's own devices.
    /// </summary>
    public enum BacnetDiscoverImportMode
    {
        ADD = 0,
        REPLACE = 1,
        ASSIGN = 2,

        OVERWRITE = REPLACE,
        FULLCONFIG = REPLACE,
        DiscoverNewProject = REPLACE
    }

    /// <summary>
    /// How the BACnet server gives instances to the objects it creates: from the fixed (default)
    /// table, or as the user types them. Index of the instance mode combo, stored as a number in
    /// the project's InstanceMode.
    /// </summary>
    public enum BACInstanceMode
    {
        FIXED = 0,
        CUSTOM = 1,

        DEFAULT = FIXED
    }

    /// <summary>
    /// Medium the gateway explores BACnet on, answered to MEDIA?.
    /// </summary>
    public enum BacnetExplorerMode
    {
        IP = 0,
        MSTP = 1
    }

    /// <summary>
    /// Read/write direction of a point imported from a V4 project.
    /// </summary>
    public enum V4ReadWriteMode
    {
        READ = 0,
        WRITE = 1,
        READWRITE = 2
    }

    /// <summary>
    /// How the gateway reads a BACnet client device; index of the device's read type combo, whose
    /// first three match the V4 names "0-Polling", "1-COV", "2-COVunconf".
    /// </summary>
    public enum BacDeviceReadType
    {
        POLLING = 0,
        COV = 1,
        CONV_UNCONF = 2,
        SCAN_CONDITIONAL_COV = 3
    }

    /// <summary>
    /// BACnet property identifiers asked of discovered objects; the number is the standard's
    /// property identifier, sent in decimal.
    /// </summary>
    public enum BacProperty
    {
        OBJECT_NAME = 77
    }

    /// <summary>
    /// UDP ports the BACnet side uses.
    /// </summary>
    public static class KnownUDPPorts
    {
        /// <summary>BACnet/IP's port, 0xBAC0.</summary>
        public const int BACNET_PORT = 47808;
    }
}

namespace QuameTix.Protocols.BAC.External
{
    /// <summary>
    /// Result of importing a device and its objects from an EDE file.
    /// </summary>
    public enum EdeFileParserError
    {
        OK = 0,
        CANCEL,
        FILE_NOT_VALID,
        IMPORT_DEVICE,
        IMPORT_OBJECT,
        HANDLER_OBJECT
    }
}

namespace JalvirixBACnetClient
{
    /// <summary>
    /// BACnet day of week of a date; 255 is the standard's "unspecified".
    /// </summary>
    public enum bacDayOfWeek
    {
        UNSPECIFIED = 255
    }
}
