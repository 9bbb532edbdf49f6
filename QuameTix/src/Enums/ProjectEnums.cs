namespace QuameTix
{
    /// <summary>
    /// Result of validating one row of the signals table.
    /// </summary>
    public enum RowValidation
    {
        OK,
        /// <summary>
        /// The row can be kept, but the user is told about it.
        /// </summary>
        WARNING,
        /// <summary>
        /// A warning the user answers by choosing one of the offered options.
        /// </summary>
        WARNING_WITH_OPTIONS,
        ERROR,
        /// <summary>
        /// A cell value with a wrong format.
        /// </summary>
        ERROR_FORMAT,
        /// <summary>
        /// The row does not fit the other protocol or the device.
        /// </summary>
        ERROR_COMPATIBILITY
    }

    /// <summary>
    /// Result of checking a whole project (CheckProject).
    /// </summary>
    public enum ErrorCheckProject
    {
        NO_ERROR,
        /// <summary>
        /// A general protocol setting is wrong.
        /// </summary>
        GENERAL,
        /// <summary>
        /// A signal is wrong.
        /// </summary>
        SIGNAL,
        /// <summary>
        /// The project has no signals.
        /// </summary>
        NO_SIGNALS,
        /// <summary>
        /// The project needs more signals than the licence allows.
        /// </summary>
        LICENSE
    }

    /// <summary>
    /// Direction in which the selected rows of the signals table are moved.
    /// </summary>
    public enum SignalsMove
    {
        MOVE_UP,
        MOVE_DOWN
    }

    /// <summary>
    /// Result of reading a project file with ProjectParser.
    /// </summary>
    public enum Project_Error
    {
        OK,
        /// <summary>
        /// The file is not a valid project.
        /// </summary>
        INVALID_PROJECT,
        /// <summary>
        /// The project belongs to another OEM.
        /// </summary>
        OEM_REJECT,
        /// <summary>
        /// The project was made by a newer version of the tool.
        /// </summary>
        VERSION,
        /// <summary>
        /// The project type is not released.
        /// </summary>
        NOT_RELEASE
    }

    /// <summary>
    /// Result of importing a V4 project folder with ProjectParserV4; each member names the step
    /// that failed.
    /// </summary>
    public enum Project_Error_V4
    {
        OK,
        ERROR,
        INI_DEFAULT_PROJECT,
        PARSE_CONN_VALUES,
        PARSE_HEADER_VALUES,
        PARSE_IBOX_VALUES,
        PARSE_INT_PROTOCOL,
        PARSE_EXT_PROTOCOL,
        CREATE_CONVERSIONS
    }

    /// <summary>
    /// Result of reading a project received from the device (RecProjectParser).
    /// </summary>
    /// <remarks>
    /// The first three members keep the order of the earlier ProjectRecError: OK is 2, not 0, so a
    /// default value reads as ERR_INVALID_BYTES and success has to be set explicitly.
    /// </remarks>
    public enum Project_Rec_Error
    {
        ERR_INVALID_BYTES,
        ERR_INVALID_ZIP,
        OK,
        ERR_NOERROR
    }

    /// <summary>
    /// Mode of the application towards the connected device.
    /// </summary>
    public enum AppMode
    {
        IDLE,
        SUPPORT,
        ADMIN
    }

    /// <summary>
    /// State of the connection with the device, as shown by the connection controls.
    /// </summary>
    public enum CommStatus
    {
        NotConnected,
        Waiting,
        Connected
    }

    /// <summary>
    /// Entity an action written to the log refers to.
    /// </summary>
    public enum ActionType
    {
        None,
        Application,
        Project,
        Communication,
        Template,
        Configuration,
        Firmware,
        Zip
    }

    /// <summary>
    /// What happened in an action written to the log. Not a flags type: the values are a plain
    /// sequence.
    /// </summary>
    public enum ActionKind
    {
        Undefined,
        Open,
        Close,
        Send,
        Receive,
        Export,
        Warning,
        Fail,
        UnhandledFail,
        /// <summary>
        /// Written to the log only, not counted.
        /// </summary>
        OnlyLog
    }

    /// <summary>
    /// The three communication logs: console, internal protocol and external protocol.
    /// </summary>
    public enum LogType
    {
        CONSOLE,
        INTERNAL,
        EXTERNAL
    }

    /// <summary>
    /// Direction of a conversion.
    /// </summary>
    public enum ConvReadWrite
    {
        READ,
        WRITE,
        READWRITE
    }
}
