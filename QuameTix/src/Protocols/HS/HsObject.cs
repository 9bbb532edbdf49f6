using System.Collections.Generic;

namespace QuameTix.Protocols.HS
{
    /// <summary>
    /// Outdoor unit on the Hisense side. A default HS_OUUnit has address 0, which lies outside the
    /// 1-255 range, so an address that was never set stands out by value. The layout matches
    /// SM_OUUnit, but the two are separate types: converting between them means copying each field.
    /// </summary>
    public struct Hs_OuUnit
    {

        /// <summary>
        /// The Address of this Outdoor unit in the external HS network
        /// 1-255
        /// </summary>
        public int address;
        /// <summary>
        /// Index within comm error signal for this device.
        /// </summary>
        public int idxCommErr;

    }

    /// <summary>
    /// Hisense Object Type
    /// </summary>
    public struct HsObject
    {
        /// <summary>
        /// The CNController unit this object belongs to.
        /// </summary>
        public int unitID;
        /// <summary>
        /// The Outdoor unit this object belongs to.
        /// </summary>
        public int OUid;
        /// <summary>
        /// Object external id in the external Hisense protocol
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
        public List<ConversionId> operationIDs;
        /// <summary>
        /// List of filters to be performed on data.
        /// </summary>
        public List<ConversionId> filterIDs;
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

    public enum HsUnitType
    {
        NOT_DEF, // Needed for .pro compatibility/transfer project functions
        SS,
        FC,
        VRF,
        IU,
        ES,
        OU
    };
}
