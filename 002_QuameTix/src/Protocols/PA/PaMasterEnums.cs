namespace QuameTix.Protocols.PA
{
    public enum PATemperatureMode { CELSIUS, FAHRENHEIT }

    /// <summary>
    /// NOT_DEF is explicitly 0, so an unset value reads as not defined.
    /// </summary>
    public enum PAUnitType
    {
        NOT_DEF=0,
        TBD,
        GHP,
        PAC,
        VRF,
    }
}
