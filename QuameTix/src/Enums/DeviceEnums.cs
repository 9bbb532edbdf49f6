namespace QuameTix
{
    /// <summary>
    /// Licence type of a project: AUTOMATIC (0) takes the signal limits from the connected
    /// device's licence.
    /// </summary>
    public enum JalvirixLicenseType
    {
        AUTOMATIC = 0
    }

    /// <summary>
    /// OEM codes a project lists (OemCodes, written to the project file). 0 is the default code,
    /// the maker's own.
    /// </summary>
    public enum OEM_CODES
    {
        GENERIC = 0,
        JALVIRIX = 0
    }

    /// <summary>
    /// OEM code of the Modbus slave projects: the maker's standard code 0.
    /// </summary>
    public enum OEMcodesMBS
    {
        JALVIRIX_STANDARD = 0
    }

    /// <summary>
    /// Hardware board a device reports in INFO as PCBID.
    /// </summary>
    public enum PcbId
    {
        IBOX_V6_ETH_MBUS = 1,
        IBOX_V6_ETH_DALI = 2
    }
}
