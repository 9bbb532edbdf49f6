using System.Collections.Generic;


namespace QuameTix.Protocols.ME
{
    public enum ControllerModel
    {
        AG_150,
        EB_50GU,
        AE_200,
        /// <summary>
        /// Controller without URC and 0.5 setpoint options (the form disables them).
        /// </summary>
        LC02
    }

    /// <summary>
    /// Mutable struct: a copy taken from a list or array gets its own fields, but groups still
    /// points at the same list.
    /// </summary>
    public struct MeController
    {
        public bool enabled;
        public int index;
        public string description;
        public string IP;
        public int type;
        public ControllerModel model;
        public CompatibilityMode compatibility;
        public int setPoint05Support;
        /// <summary>
        /// The default port is 0; set it before use.
        /// </summary>
        public int port;
        public int idxCommErr;
        /// <summary>
        /// Null in a default instance; allocate before adding groups.
        /// </summary>
        public List<MeGroup> groups;
    }

    public enum CompatibilityMode
    {
        NEW_MODEL,
        OLD_MODEL,
        /// <summary>
        /// The name the KNX project gives the new model's compatibility, under which groups may
        /// have dual setpoints.
        /// </summary>
        N2 = NEW_MODEL,
    }

    /// <summary>
    /// Value type; changing a copy read from a list leaves the stored element unchanged.
    /// </summary>
    public struct MeGroup
    {
        public int idx;
        public string description;
        public bool enabled;
        public int g50Iindex;
        public int mnetAddr;
        public MEGroupType type;
        public int fanSpeed;
        public bool dualSetPoint;
        public bool urc;
    }

    /// <summary>
    /// addresses is null in a default instance; the fan fields are kept as strings.
    /// </summary>
    public struct ScannedGroup
    {
        public int groupID;
        public List<int> addresses;
        public string model;
        public string fanSpeed;
        public string fanAuto;
        public string fanExlow;
        public bool urc;
        public bool enabled;
    }

    public enum MEGroupType
    {
        IC,
        LC,
        FU,
        BU,
        WH,
        CEH,
        SYS_COMPONENT,
        /// <summary>
        /// The name the KNX project gives the air-conditioner (indoor unit) groups.
        /// </summary>
        AC = IC
    }
}
