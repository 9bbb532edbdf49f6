using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuameTix
{
    /// <summary>
    /// Units in Hitach Port Exp Property Interface
    /// </summary>
    public struct SMUnit
    {
        /// <summary>
        /// The Hitach type: SplitSystem (SS), FreeCube (FC), VRF or InelBox (IB)
        /// </summary>
        public SMUnitType type;
        /// <summary>
        /// Index of Hitach unit in array.
        /// </summary>
        public int idx;
        /// <summary>
        /// Index of Indoor Unit used for describing InelBox or FreeCube units.
        /// </summary>
        public int indoorUnit;
        /// <summary>
        /// Index of Outdoor Unit used for describing VRF units.
        /// </summary>
        public int outdoorUnit;
        /// <summary>
        /// Text description of SM unit.
        /// </summary>
        public string description;
        /// <summary>
        /// State of SM unit being used or not.
        /// </summary>
        public bool enabled;
        /// <summary>
        /// Temperature sensor enable.
        /// </summary>
        public SMTempSensor tempSensor;
    };

    /// <summary>
    /// Temperature sensor status.
    /// </summary>
    public enum SMTempSensor
    {
        /// <summary>
        /// Temp sensor not available.
        /// </summary>
        NA,
        /// <summary>
        /// Temp sensor disabled.
        /// </summary>
        DISABLED,
        /// <summary>
        /// Temp sensor enabled.
        /// </summary>
        ENABLED
    };

    /// <summary>
    /// Hitach Port Exp Type.
    /// </summary>
    public struct SMObject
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
        /// Hitach object external id in the external SM protocol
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
