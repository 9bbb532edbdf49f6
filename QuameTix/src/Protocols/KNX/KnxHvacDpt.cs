namespace QuameTix.Protocols.KNX
{
    /// <summary>
    /// Base DPT of an HVAC operating mode. The value is the index of the operating-mode combo of
    /// frmInternalKNX_HVAC and is saved as the "SelectedDPT" attribute: item 0 is the HVAC control
    /// mode (20.105), item 1 the 5.x enumeration, and item 2, added by the project types that have
    /// it, the legacy 5.x enumeration. The other names are the spellings the project types use for
    /// item 0.
    /// </summary>
    public enum Base_Dpt_Hvac
    {
        DPT_20105 = 0,
        DPT_5X = 1,
        DPT_5X_LEG_ME = 2,

        DPT_1X = DPT_20105,
        DPT_1xx = DPT_20105
    }

    /// <summary>
    /// Operating-mode DPT names compared against OperatingMode.OpmodeDpt.
    /// </summary>
    public static class DptOpmode
    {
        /// <summary>
        /// DPT 20.105, HVAC control mode.
        /// </summary>
        public const Base_Dpt_Hvac DPT_HVAC_CONTRMODE = Base_Dpt_Hvac.DPT_20105;
    }

    /// <summary>
    /// DPT of the fan speed objects. The value is the index of the fan speed combo of
    /// frmInternalKNX_HVAC and is saved as "DPTIndex": item 0 is the enumerated speed (5.010
    /// values), item 1 the scaling (5.001 percentage). DPT_VALUE2 and DPT_VALUE3 are the names the
    /// project types use for the scaling item.
    /// </summary>
    public enum DptFanSpeed
    {
        DPT_VALUE1 = 0,
        DPT_5001 = 1,

        DPT_VALUE2 = DPT_5001,
        DPT_VALUE3 = DPT_5001
    }

    /// <summary>
    /// DPT of the vane position objects, with the same layout as DptFanSpeed: item 0 of the vane
    /// combo is the enumerated position (5.010 values), item 1 the scaling (5.001 percentage).
    /// </summary>
    public enum DptVanePosition
    {
        DPT_VALUE1 = 0,
        DPT_5001 = 1,

        DPT_VALUE2 = DPT_5001,
        DPT_VALUE3 = DPT_5001
    }

    /// <summary>
    /// DPT main number groups that a value line can be built for; each member's value is the main
    /// number, the high byte of the DPT value.
    /// </summary>
    public enum DptGroup
    {
        X1 = 1,
        X2 = 2,
        X3 = 3,
        X4 = 4,
        X5 = 5,
        X6 = 6,
        X7 = 7,
        X8 = 8,
        X9 = 9,
        X12 = 12,
        X13 = 13,
        X14 = 14,
        X20 = 20
    }

    /// <summary>
    /// Texts of the vane position section of frmInternalKNX_HVAC: the label of the automatic and
    /// swing options, and for units with air louvers instead of vanes, the section titles too.
    /// </summary>
    public enum KNXVanePositionTextMode
    {
        VANEPOS_AUTO,
        VANEPOS_STOP,
        VANEPOS_AUTOSWING,
        VANEPOS_STOPSWING,
        AIRLOUVER_AUTO,
        AIRLOUVER_STOP,
        AIRLOUVER_AUTOSWING,
        AIRLOUVER_STOPSWING
    }
}
