namespace QuameTix
{
    /// <summary>
    /// Represents a supported internal protocol on an expansion board.
    /// </summary>
    /// <remarks>
    /// Projects files store the protocol by name; the order here is the one of the earlier
    /// INTERNAL_PROTOCOLS list.
    /// </remarks>
    public enum Internal_Protocol
    {
        /// <summary>
        /// BACNet protocol.
        /// </summary>
        BACNET,
        /// <summary>
        /// KNX protocol.
        /// </summary>
        KNX,
        /// <summary>
        /// Modbus slave protocol: Modbus TCP/IP and Modbus RTU/RS-485.
        /// </summary>
        MBS,
        /// <summary>
        /// KNX HVAC protocol.
        /// </summary>
        KNX_HVAC,
        /// <summary>
        /// ASCII interface protocol.
        /// </summary>
        ASCII,
        /// <summary>
        /// BACNet Router protocol.
        /// </summary>
        BACNETROUTER,
        /// <summary>
        /// Not defined, right now used just when transferring a project from a version to another
        /// where the specific protocol doesn't exist.
        /// </summary>
        NOT_DEFINED
    };

    /// <summary>
    /// Represents a supported external protocol on an expansion board.
    /// </summary>
    /// <remarks>
    /// The members up to NOT_DEFINED keep the order and values of the earlier EXTERNAL_PROTOCOLS
    /// list; the protocols added since come after it.
    /// </remarks>
    public enum External_Protocol
    {
        /// <summary>
        /// KNX protocol.
        /// </summary>
        KNX,
        /// <summary>
        /// Modbus Master.
        /// </summary>
        MBM,
        /// <summary>
        /// Fujitsu serial bus JS
        /// </summary>
        FUJITSU,
        /// <summary>
        /// M-Bus.
        /// </summary>
        MBUS,
        /// <summary>
        /// Mitsubishi Electric MNET M-II IoT Port Expansion.
        /// </summary>
        ME,
        /// <summary>
        /// Hitach protocol
        /// </summary>
        SM,
        /// <summary>
        /// DALI protocol
        /// </summary>
        DALI,
        /// <summary>
        /// BACnet protocol
        /// </summary>
        BACNET,
        /// <summary>
        /// Hisense Y22 protocol
        /// </summary>
        HISENSE,
        /// <summary>
        /// Hitach Y22 protocol
        /// </summary>
        HITACHI,
        /// <summary>
        /// PROFINET protocol.
        /// </summary>
        PROFINET,
        /// <summary>
        /// Dummy protocol, used for comm testing.
        /// </summary>
        DUMMY,
        /// <summary>
        /// Not defined, right now used just when transferring a project from a version to another
        /// where the specific protocol doesn't exist.
        /// </summary>
        NOT_DEFINED,
        /// <summary>
        /// LON protocol.
        /// </summary>
        LON,
        /// <summary>
        /// PA air conditioning protocol.
        /// </summary>
        PA,
        /// <summary>
        /// Modbus router.
        /// </summary>
        MBSROUTER
    };

    /// <summary>
    /// Defines the extra internal protocol used for communication parameters, where the protocol has
    /// different physical connnections and requires different parameters.
    /// </summary>
    /// <remarks>
    /// Stored as a number (ExtraProtocol attribute) and chosen by index in frmExtraProtocol, so the
    /// order is fixed: NONE 0, MBS 1, ASCII 2.
    /// </remarks>
    public enum Extra_Protocol
    {
        /// <summary>
        /// No extra protocol
        /// </summary>
        NONE,
        /// <summary>
        /// Modbus Slave protocol - differences in physical port do not require a different protocol just different communications parameters
        /// </summary>
        MBS,
        /// <summary>
        /// Ascii Interface protocol
        /// </summary>
        ASCII,
        /// <summary>
        /// No extra protocol defined: the same value as NONE (ProtocolUtils labels NONE
        /// "Not_defined"), so a project without extra protocol has it disabled.
        /// </summary>
        NOT_DEFINED = NONE
    };

    /// <summary>
    /// OEM Code to know which company configuration is going to be applied.
    /// </summary>
    /// <remarks>
    /// Project files carry the number (OEMCode attribute). The numbers follow
    /// JalvirixOem.GetManufacturerName: 0 Jalvirix, 1 Pelvitia, 2 the Evvedex line, 3 Dalletro,
    /// 4 Braretix.
    /// </remarks>
    public enum OemCode
    {
        JALVIRIX = 0,
        PELVITIA = 1,
        EVVEDEX = 2,
        DALLETRO = 3,
        BRARETIX = 4
    }

    /// <summary>
    /// Compatibility identifier of a gateway application. The device reports it as COMPID and the
    /// XBL header carries it in one byte, so the numbers are fixed. JalvirixLicense turns the
    /// application names into these values.
    /// </summary>
    public enum CompId
    {
        NOT_DEF = 0,
        IBOX_BAC_KNX = 1,
        IBOX_BAC_MBM = 2,
        UTY_VBGX = 3,
        IBOX_KNX_MBM = 4,
        IBOX_BAC_MBUS = 5,
        ME_AC_KNX = 6,
        IBOX_MBS_KNX = 7,
        ME_AC_MBS = 8,
        IBOX_MBS_MBUS = 9,
        IBOX_MQTT_MBM = 10,
        IBOX_MBS_DALI = 11,
        SM_ACN_BAC = 12,
        SM_ACN_MBS = 13,
        SM_ACN_KNX = 14,
        HS_AC_BAC = 15,
        IBOX_KNX_BAC = 16,
        HS_AC_KNX = 17,
        IBOX_KNX_MBUS = 18,
        IBOX_MBS_BAC = 19,
        IBOX_BAC_DALI = 20,
        IBOX_MBTCP_DALI_i = 21,
        IBOX_ASCII_BAC = 22,
        IBOX_BAC_PRT = 23,
        IBOX_KNX_DALI = 24,
        IBOX_MBTCP_MBUS = 25,
        IBOX_BAC_RTR = 26,
        HS_AC_MBS = 27,
        FJ_AC_KNX = 28,
        FJ_AC_MBS = 29,
        IBOX_BAC_LON = 30,
        HI_AC_BAC = 31,
        HI_AC_KNX = 32,
        HI_AC_MBS = 33,
        /// <summary>
        /// 34: checked by the BACnet - Modbus master project (BACnet IP only).
        /// </summary>
        IBOX_BACIP_MBM = 34,
        PA_AC_BAC = 35,
        IBOX_ASCII_KNX = 36,
        /// <summary>
        /// 37: checked by the BACnet - M-Bus project (BACnet IP only).
        /// </summary>
        IBOX_BACIP_MBUS = 37,
        IBOX_BACIP_DALI = 38,
        /// <summary>
        /// 39: checked by the Modbus - DALI project (Modbus TCP only).
        /// </summary>
        IBOX_MBTCP_DALI = 39,
        IBOX_MBS_ROUTER = 40,
        PA_AC_KNX = 41,
        /// <summary>
        /// 42: checked by the Modbus - PA project.
        /// </summary>
        PA_AC_MBS = 42,
        /// <summary>
        /// 43: the BACnet - KNX application with BACnet descriptions ("IBOX-BAC-KNX-d").
        /// </summary>
        IBOX_BAC_KNX_D = 43,
        SCY_1DALI = 44,
        SCY_2DALI = 45
    }
}
