using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuameTix
{
    /// <summary>
    /// ME controller with its M-Net groups. Copying the struct copies every field except groups,
    /// which stays shared between the copies.
    /// </summary>
    public struct MEController
    {
        public bool enabled;
        public int index;

        /// <summary>
        /// A user-suplied description for each controller.
        /// </summary>
        public string description;

        /// <summary>
        /// IP address string.
        /// </summary>
        public string IP;
        /// <summary>
        /// Charset type.
        /// </summary>
        public int type;
        /// <summary>
        /// The YC-series model running on this IOT - OBSOLETE, NOT USED.
        /// </summary>
        public ControllerModel model;
        /// <summary>
        /// The YC-series model we assume will be communicated by Mitsubishi - ONLY USED FOR THE INTERNAL M-NETS
        /// </summary>
        public CompatibilityMode compatibility;
        /// <summary>
        /// A bool used to denote if the M11s-IIoT ME Port Expansion supports Set Point .5
        /// </summary>
        public int setPoint05Support;
        /// <summary>
        /// The TCP port of the IP endpoint of this device.
        /// </summary>
        public int port;
        /// <summary>
        /// The comm error index for this device.
        /// </summary>
        public int idxCommErr;

        /// <summary>
        /// Elements are MEGroup values. To change one, assign a modified copy back to its position
        /// in the list.
        /// </summary>
        public List<MEGroup> groups;
    };

    /// <summary>
    /// A Mitsubishi device or group on an M-Net network
    /// </summary>
    public struct MEGroup
    {
        /// <summary>
        /// The unit ID.
        /// </summary>
        public int idx;
        /// <summary>
        /// The description.
        /// </summary>
        public string description;
        /// <summary>
        /// Set to <c>true</c> if [enabled].
        /// </summary>
        public bool enabled;
        /// <summary>
        /// If it is from a G50 this is the G50 index.
        /// </summary>
        public int g50Iindex;
        /// <summary>
        /// The M-NET address - a bit-packed value that Mitsubishi calling a "device address".
        /// | spare(1-bit) | unit number(6-bits) | group number(9-bits) |
        /// E.g., 0010000001111000 is decoding to:
        /// unit 1 
        /// group 30
        /// </summary>
        public int mnetAddr;
        /// <summary>
        /// The ICGroup controller type.
        /// </summary>
        public MEGroupType type;
        /// <summary>
        /// The fan speed DPT.
        /// </summary>
        public int fanSpeed;
        /// <summary>
        /// Enable dual set-point - when true the HMI-CONTRL address gets appended by a GP.
        /// </summary>
        public bool dualSetPoint;

        /// <summary>
        /// The URC support only for Mitsubishi K groups and W/H devices
        /// </summary>
        public bool urc;
    };

    /// <summary>
    /// Type of a Mitsubishi group or device.
    /// </summary>
    public enum MEGroupType
    {
        /// <summary>
        /// Values 0 - 6 are set explicitly, so reordering the members keeps their numbers. IC,
        /// being 0, is what an unset type field holds.
        /// </summary>
        IC = 0,
        LC = 1,
        FU = 2,
        BU = 3,
        WH = 4,
        CEH = 5,
        SYS_COMPONENT = 6
    };

    /// <summary>
    /// Mitsubishi object type.
    /// </summary>
    public struct MEObject
    {
        /// <summary>
        /// The group this object belongs to.
        /// </summary>
        public int groupID;
        /// <summary>
        /// The G50 this object belongs to.
        /// </summary>
        public int g50ID;
        /// <summary>
        /// Object external id in the external protocol
        /// </summary>
        public short externalID;
        /// <summary>
        /// Config ID in internal software internal data structure
        /// </summary>
        public int configID;
        /// <summary>
        /// Use a linking table for getting the object within the protocol.
        /// </summary>
        public bool useLinkTable;
        /// <summary>
        /// List of operations to be performed on data.
        /// </summary>
        public List<ConversionID> operationIDs;
        /// <summary>
        /// List of filters to be performed on data.
        /// </summary>
        public List<ConversionID> filterIDs;
        /// <summary>
        /// Conversion index to apply on data.
        /// </summary>
        public int conversionID;
        /// <summary>
        /// Object marked as Virtual: only available on display.
        /// </summary>
        public bool isVirtual;
        /// <summary>
        /// Fixed object: fixed index and data location.
        /// </summary>
        public bool isFixed;
        /// <summary>
        /// Object marked as Status
        /// </summary>
        public bool isStatus;
        /// <summary>
        /// Object is an indoor signal
        /// </summary>
        public bool isIndoorSignal;
        /// <summary>
        /// Signal index: to list the configured signals.
        /// </summary>
        public int signalIndex;
        /// <summary>
        /// If isIndoorSignal is True this is the spec index of the signal
        /// </summary>
        public int signalSpecIndex;
    };
}
