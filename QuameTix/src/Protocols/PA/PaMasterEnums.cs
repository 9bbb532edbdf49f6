namespace QuameTix.Protocols.PA
{
    /// <summary>
    /// CENTIGRADES is the name some projects use for CELSIUS; both are 0.
    /// </summary>
    public enum PATemperatureMode { CELSIUS, FAHRENHEIT, CENTIGRADES = CELSIUS }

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

    /// <summary>
    /// Signal of an outdoor unit (line side) that is never written: the line's communication
    /// state (JalvirixPA.SIGNAL_OU_COMMSTATUS).
    /// </summary>
    public enum PALineParams
    {
        LineReady = 4
    }

    /// <summary>
    /// Signal of an indoor unit that is never written: the unit's communication state
    /// (JalvirixPA.SIGNAL_IU_COMMSTATUS).
    /// </summary>
    public enum PALineSpecParams
    {
        UnitState = 26
    }
}
