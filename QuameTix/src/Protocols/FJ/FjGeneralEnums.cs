namespace QuameTix.Protocols.FJ
{
    /// <summary>
    /// Order of the Modbus signals of an indoor unit: the register offset within the unit's block
    /// (the signal spec index of the unit's air-unit objects).
    /// </summary>
    public enum FjInternalOrder
    {
        ON_OFF = 0,
        MODE = 1,
        FAN = 2,
        FAN_MED = 3,
        VANED_UP_DOWN = 4,
        VANED_LEFT_RIGHT = 5,
        SETPOINT = 6,
        AMBIENT_TEMPERATURE = 7,
        TEMPLIMIT_VALID = 8,
        HEAT_SETP_UPLIM = 9,
        HEAT_SETP_LOWLIM = 10,
        COOL_SETP_UPLIM = 11,
        COOL_SETP_LOWLIM = 12,
        AUTO_SETP_UPLIM = 13,
        AUTO_SETP_LOWLIM = 14,
        ERROR = 15,
        ERROR_CODE = 16,
        FILTER = 17
    }

    /// <summary>
    /// Order of the Modbus signals of an outdoor unit within its block.
    /// </summary>
    public enum FjOutdoorOrder
    {
        CAPACITY_SAVE = 0,
        FORCED_OFF = 1,
        ERROR = 2,
        ERROR_CODE = 3
    }

    /// <summary>
    /// Order of the gateway-wide Modbus signals, which sit at the first registers.
    /// </summary>
    public enum FjBroadcastOrder
    {
        GATEWAY_ES = 0,
        GATEWAY_ERROR = 1,
        GATEWAY_ERROR_CODE = 2,
        GATEWAY_ALL_ON = 3,
        GATEWAY_ALL_OFF = 4,
        GATEWAY_ALL_MODE_AUTO = 5,
        GATEWAY_ALL_MODE_HEAT = 6,
        GATEWAY_ALL_MODE_DRY = 7,
        GATEWAY_ALL_MODE_FAN = 8,
        GATEWAY_ALL_MODE_COOL = 9,
        GATEWAY_ALL_FAN_AUTO = 10,
        GATEWAY_ALL_FAN_QUIET = 11,
        GATEWAY_ALL_FAN_LOW = 12,
        GATEWAY_ALL_FAN_MEDLOW = 13,
        GATEWAY_ALL_FAN_MEDHIGH = 14,
        GATEWAY_ALL_FAN_HIGH = 15,
        GATEWAY_ALL_SETPOINT = 16
    }
}
