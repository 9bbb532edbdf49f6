namespace QuameTix.Protocols.DALI
{
    /// <summary>
    /// What a DALI signal is attached to. Saved in the project file as its number (SignalType).
    /// </summary>
    public enum DaliSignalType
    {
        /// <summary>
        /// A signal of one control gear unit.
        /// </summary>
        ECG = 0,
        /// <summary>
        /// The error signal of one control gear unit.
        /// </summary>
        ERROR = 1,
        /// <summary>
        /// A command to a group of the port.
        /// </summary>
        GROUP = 2,
        /// <summary>
        /// A command to every unit of the port.
        /// </summary>
        BDCAST = 3,
        /// <summary>
        /// A signal of a binary input of the port.
        /// </summary>
        BININPUTS = 4,
        /// <summary>
        /// A per-unit signal: the same as ECG (the BACnet names and instances of a unit's
        /// signals are built for ERROR or INDIVIDUAL, while the signals are created as ECG).
        /// </summary>
        INDIVIDUAL = ECG,
        /// <summary>
        /// A general status signal of the port.
        /// </summary>
        STATUS = 6
    }

    /// <summary>
    /// How a status signal is read from the bus. Saved in the project file as its number (TriggerPoll).
    /// </summary>
    public enum DaliReadType
    {
        /// <summary>
        /// Not read.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Read when an update is triggered.
        /// </summary>
        TRIGGER = 1,
        /// <summary>
        /// Read when an update is triggered and polled periodically.
        /// </summary>
        TRIGGER_POLL = 2
    }

    /// <summary>
    /// Type of a control gear unit, in the order of the unit type list of the DALI form. The bus
    /// reports DALI device types 0 (fluorescent), 1 (emergency) and 6 (LED).
    /// </summary>
    public enum DaliTypeEcg
    {
        /// <summary>
        /// Not known yet (a scanned unit whose type was not read).
        /// </summary>
        UNKNOWN = -1,
        FLUORESCENT = 0,
        EMERGENCY = 1,
        LED = 2,
        OTHER = 3
    }

    /// <summary>
    /// Bus channel of the gateway. A port's channelID is read as this type.
    /// </summary>
    public enum DaliPortType
    {
        A = 0,
        B = 1
    }

    /// <summary>
    /// Which failures the port's error signal reports, in the order of the fail signal mode list of
    /// the DALI form. The first mode is the device's default, so it is not sent in the binary
    /// configuration (Disabled).
    /// </summary>
    public enum DALIFailSignalMode
    {
        /// <summary>
        /// Communication errors and ballast/lamp failures.
        /// </summary>
        COMM_BALLAST = 0,
        /// <summary>
        /// No special mode: the device's default, communication errors and ballast/lamp failures.
        /// </summary>
        Disabled = COMM_BALLAST,
        /// <summary>
        /// Communication errors only.
        /// </summary>
        ONLY_COMM = 1,
        /// <summary>
        /// Communication errors only.
        /// </summary>
        COMM = ONLY_COMM
    }

    /// <summary>
    /// State of a unit read from the bus (GETCFG with LB;LS).
    /// </summary>
    public enum DaliStatusCode
    {
        OK = 0,
        LAMP_FAIL = 1,
        BALLAST_FAIL = 2,
        ALL_FAIL = 3,
        NOT_AVAILABLE = 4
    }

    /// <summary>
    /// Working mode of a binary input: [0-Disabled, 1-Switching, 2-Dimmer].
    /// </summary>
    public enum DaliBiMode
    {
        DISABLED = 0,
        SWITCHING = 1,
        DIMMER = 2
    }

    /// <summary>
    /// What a binary input commands: [0-Broadcast, 1-Group, 2-Short Address].
    /// </summary>
    public enum DaliBiTarget
    {
        BROADCAST = 0,
        GROUP = 1,
        SHORT_ADDRESS = 2
    }

    /// <summary>
    /// What a switching binary input recalls: [0-Level, 1-Scene].
    /// </summary>
    public enum DaliBiSwitchMode
    {
        LEVEL = 0,
        SCENE = 1
    }

    /// <summary>
    /// Step direction of a dimmer binary input: [0-Step Down, 1-Step Up].
    /// </summary>
    public enum DaliBiDimmerMode
    {
        STEP_DOWN = 0,
        STEP_UP = 1
    }

    /// <summary>
    /// Fade rate of a unit, in the order of the fade rate list of the DALI form ("1: 358" ...
    /// "15: 2.8" steps/s).
    /// </summary>
    public enum DaliEcgFadeRate
    {
        RATE_1 = 0,
        RATE_2,
        RATE_3,
        RATE_4,
        RATE_5,
        RATE_6,
        RATE_7,
        RATE_8,
        RATE_9,
        RATE_10,
        RATE_11,
        RATE_12,
        RATE_13,
        RATE_14,
        RATE_15
    }

    /// <summary>
    /// Fade time of a unit, in the order of the fade time list of the DALI form ("0: Extended" ...
    /// "15: 81.5" s).
    /// </summary>
    public enum DaliEcgFadeTime
    {
        EXTENDED = 0,
        TIME_1,
        TIME_2,
        TIME_3,
        TIME_4,
        TIME_5,
        TIME_6,
        TIME_7,
        TIME_8,
        TIME_9,
        TIME_10,
        TIME_11,
        TIME_12,
        TIME_13,
        TIME_14,
        TIME_15
    }
}
