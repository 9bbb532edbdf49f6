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
