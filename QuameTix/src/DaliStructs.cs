using System;
using System.Collections.Generic;

namespace QuameTix
{
    /// <summary>
    /// Structure that manages a DALI Emergency Control Gear unit.
    /// </summary>
    public struct DaliECG
    {
        /// <summary>
        /// Index of DALI ECG in array.
        /// </summary>
        public int idx;

        /// <summary>
        /// Text description of DALI ECG.
        /// </summary>
        public string description;

        /// <summary>
        /// State of DALI ECG being used or not.
        /// </summary>
        public bool enabled;

        /// <summary>
        /// DALI ECG type.
        /// </summary>
        public DALITypeECG type;

        /// <summary>
        ///  Address of DALI ECG (1 - 64).
        ///  Set automatically as the index in the array increments.
        /// </summary>
        public int addr;

        /// <summary>
        /// Minimum dimming level of DALI ECG (0.0 - 100.0).
        /// </summary>
        public double minLevel;

        /// <summary>
        /// Maximum dimming level of DALI ECG (0.0 - 100.0).
        /// </summary>
        public double maxLevel;

        /// <summary>
        /// Config of DALI ECG to turn on the unit after power cycle/restore (None, 0.0 - 100.0).
        /// </summary>
        public bool powerDisabled;

        /// <summary>
        /// Power Level of DALI ECG to turn on the unit (0.0 - 100.0).
        /// </summary>
        public double powerLevel;

        /// <summary>
        /// Config of DALI ECG in case of eminent failure (None, 0.0 - 100.0).
        /// </summary>
        public bool failDisabled;

        /// <summary>
        /// Level of DALI ECG in case of eminent failure (0.0 - 100.0).
        /// </summary>
        public double failLevel;

        /// <summary>
        /// Fade rate used by DALI ECG when fading in (0.7 - 1.4).
        /// </summary>
        public DALIECGFadeRate fadeRate;

        /// <summary>
        /// Fade time used by DALI ECG when fading in (0.7 - 1.4).
        /// </summary>
        public DALIECGFadeTime fadeTime;

        /// <summary>
        /// The DALI port wehere the ECG is.
        /// </summary>
        public DALIPortType portType;

        public double physicalMin;
        public int burnInTime;
        public bool autoBurnIn;
        public int prolongMinutes;
        public int weeksDurationTest;
        public int daysFunctionTest;
        public int toutExecutionTest;
        public bool testAvailable;
        public bool emLevelAvailable;
        public double emergencyLevel;
        public double minEmergencyLevel;
        public double maxEmergencyLevel;
        /// <summary>
        /// An unset field holds 0, which is LINEAR.
        /// </summary>
        public DimmingCurve dimmingCurve;
        public int fadeTimeRange;
        public int minFastFadeTime;

        /// <summary>
        /// Actual Groups the ECG belongs to.
        /// </summary>
        public List<int> groups;

        /// <summary>
        /// Scenes the ECG unit is configured with.
        /// </summary>
        public List<DALIScene> scenes;
    }

    /// <summary>
    /// Structure that manages a DALI Group.
    /// </summary>
    public struct DaliGroup
    {
        /// <summary>
        /// Index of DALI Group in array.
        /// </summary>
        public int index;

        /// <summary>
        /// Text description of DALI Group.
        /// </summary>
        public string description;

        /// <summary>
        /// State of DALI Group being used or not.
        /// </summary>
        public bool enabled;

        /// <summary>
        /// DALI ECG Group port.
        /// </summary>
        public DALIPortType port;
    }

    /// <summary>
    /// Structure that manages DALI data.
    /// </summary>
    public struct DaliObject
    {
        /// <summary>
        ///  The ECG index the data will be read on.
        /// </summary>
        public int ecgIndex;

        /// <summary>
        /// The Group index the data will be read on.
        /// </summary>
        public int groupIndex;

        /// <summary>
        /// The Binary Input index the data will be read on.
        /// </summary>
        public int biIndex;

        /// <summary>
        /// The DALI port the data will be read on.
        /// </summary>
        public int portIndex;

        /// <summary>
        /// The way to read the data: whether or not it is periodically polled.
        /// </summary>
        public DALIReadType triggerPoll;

        /// <summary>
        /// The tye of signal.
        /// </summary>
        public DALISignalType type;

        /// <summary>
        /// External object identifier in DALI+ IO2BIM.
        /// </summary>
        public short externalID;

        /// <summary>
        /// Configuration object identifier within the software.
        /// </summary>
        public int configID;

        /// <summary>
        /// Use Linking tables for short/long addresses.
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
        /// Signal index: to list the configured signals.
        /// </summary>
        public int signalIndex;
    }

    /// <summary>
    /// One DALI port with the ECGs, groups and binary inputs attached to it. As a struct, every
    /// copy of a DaliPort shares the same three lists, so an ECG added through one copy shows up in
    /// all of them.
    /// </summary>
    public struct DaliPort
    {
        public int index;

        public bool updateOnInit;

        public bool powerBus;

        public int channelID;

        /// <summary>
        /// Elements are DaliECG values. To change one, read it out, change the copy and assign it
        /// back to the same position, e.g. ecgList[i] = ecg. Setting a field directly through
        /// ecgList[i] does not compile.
        /// </summary>
        public List<DaliECG> ecgList;

        /// <summary>
        /// Same copy rule as ecgList: a DaliGroup read from here is a separate value until it is
        /// written back.
        /// </summary>
        public List<DaliGroup> groupList;

        /// <summary>
        /// Like every List field in these structs, this is null on a default DaliPort and must be
        /// created before the first Add.
        /// </summary>
        public List<DALIBinaryInput> binaryInputs;
    }
}
