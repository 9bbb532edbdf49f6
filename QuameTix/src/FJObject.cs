using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuameTix
{
    /// <summary>
    /// Fujitsu Object Type.
    /// </summary>
    public struct FJObject
    {
        /// <summary>
        /// The Air Conditioning unit this object belongs to.
        /// </summary>
        public int airUnitID;
        /// <summary>
        /// External object identifier in Fujitsu protocol.
        /// </summary>
        public short externalID;
        /// <summary>
        /// Configuration object identifier within the software.
        /// </summary>
        public int configID;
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
        /// Object is an indoor signal (bit 15 of the external ID).
        /// </summary>
        public bool isIndoorSignal;
        /// <summary>
        /// Signal index: to list the configured signals.
        /// </summary>
        public int signalIndex;
        /// <summary>
        /// Spec index: the signal's place on the internal side (e.g. FjInternalOrder), -1 when none.
        /// </summary>
        public int signalSpecIndex;
        /// <summary>
        /// Use a linking table for getting the object within the protocol.
        /// </summary>
        public bool useLinkTable;
    }
}
