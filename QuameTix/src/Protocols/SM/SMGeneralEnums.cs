namespace QuameTix.Protocols.SM
{
    public enum SmTempSensor { NA, DISABLED, ENABLED }

    /// <summary>
    /// NOT_DEF is 0, so an unset value reads as not defined.
    /// </summary>
    public enum SmUnitType
    {
        NOT_DEF=0,
        IU,
        HE,
        HT,
        AHU,
        ERV,
        ERV_PLUS,
        EHS,
        CHILLER,
        OU
    }
}

namespace QuameTix.Protocols.SM
{
    /// <summary>
    /// Access of a generated Modbus signal; the numbers are those of MbsReadWrite (R, W, RW).
    /// </summary>
    public enum ReadWriteMode
    {
        READ = 0,
        WRITE = 1,
        READ_WRITE = 2
    }

    /// <summary>
    /// Spec index of the gateway-wide (broadcast) KNX signals, in the order they are created. Only
    /// one of the three operating mode variants is created, by the operating mode DPT.
    /// </summary>
    public enum BroadcastSignalSpec
    {
        DPT5DPT20Alarm,
        ControllerON,
        DPT5DPT20ControlMode,
        DPT5BroadcastFixMode,
        DPT5BroadcastFuntionalityMode,
        DPT5BroadcastNightMode,
        DayNight,
        EmergencyOverride,
        OutdoorTemp,
        ResetAlarm,
        HumidityOverride
    }
}

namespace QuameTix.Protocols.SM
{
    /// <summary>
    /// Licence choice of the KNX project (the licence combo's index): V_4_0 is the automatic
    /// licence read from the device, the others set fixed object limits.
    /// </summary>
    public enum LicenseType
    {
        V_4_0 = 0,
        Pro = 1,
        Lite500 = 2,
        Lite3000 = 3
    }
}
