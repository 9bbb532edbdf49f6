using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuameTix
{
    /// <summary>
    /// Units in Hisense Property Interface
    /// </summary>
    public struct HSUnit
    {
        /// <summary>
        /// Index of Hisense unit in array.
        /// </summary>
        public int idx;
        /// <summary>
        /// Text description of HS unit.
        /// </summary>
        public string description;
        /// <summary>
        /// State of HS unit being used or not.
        /// </summary>
        public bool enabled;
        /// <summary>
        /// The Hitach type: SplitSystem (SS), FreeCube (FC), VRF or InelBox (IB)
        /// </summary>
        public HSUnitType type;
        /// <summary>
        /// Index of Indoor Unit used for describing InelBox or FreeCube units.
        /// It is the Air Conditioning Unit index in IUController object.
        /// </summary>
        public int indoorUnit;
        /// <summary>
        /// Index of Outdoor Unit used for describing VRF units.
        /// It is the Air Conditioning Unit index in OUController object.
        /// </summary>
        public int outdoorUnit;
    };

    /// <summary>
    /// Outdoor unit on the Hisense side. A default HS_OUUnit has address 0, which lies outside the
    /// 1-255 range, so an address that was never set stands out by value. The layout matches
    /// SM_OUUnit, but the two are separate types: converting between them means copying each field.
    /// </summary>
    public struct HS_OUUnit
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
    public struct HSObject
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
