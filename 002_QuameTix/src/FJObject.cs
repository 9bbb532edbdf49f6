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
        /// FJObject has no signalSpecIndex to go with this flag, unlike HSObject, SMObject and
        /// MEObject. Code shared across these object types cannot read a spec index here.
        /// </summary>
        public bool isIndoorSignal;
        /// <summary>
        /// Signal index: to list the configured signals.
        /// </summary>
        public int signalIndex;
    }
}
