/*
 * Data types for BACnet notification classes and for PRT objects, plus the PRT cycling, offset and
 * direction enums. None of these types has any logic.
 */
using System;
using System.Collections.Generic;

namespace QuameTix
{
    public struct NotificationClassObject
    {
        public int configID;
        public string name;
        public int objectID;
        public BACNetType typeIndex;
        public int bacInstance;
        /// <summary>
        /// An array reference, so copying the struct shares the same array, and a default instance
        /// leaves it null.
        /// </summary>
        public int[] priority;
        public int ackRequired;

        public List<BACnetDestination> bacDestinationArray;
    }
    public enum PRTCyclingMode
    {
        CYCLIC,
        ACYCLIC,
        NOT_DEFINED
    }

    public enum PRTOffsetMode
    {
        NOT_ALIGNMENT,
        ALIGNMENT_16,
        ALIGNMENT_32
    }
    public enum PRTDirection
    {
        INPUT,
        OUTPUT
    }
    public struct PRTObject
    {
        public short externalID;
        public short configID;

        /// <summary>
        /// List of operations to be performed on data.
        /// </summary>
        public List<ConversionID> operationIDs;
        /// <summary>
        /// List of filters to be performed on data.
        /// </summary>
        public List<ConversionID> filterIDs;
        /// <summary>
        /// The conversion identification number
        /// </summary>
        public short conversionID;
        public bool useLinkTables;


        public bool isEnabled;
        public ABDataType dataType;
        public PRTDirection direction;
        /// <summary>
        /// A plain bool kept beside PRTCyclingMode, so it cannot express that enum's NOT_DEFINED
        /// member.
        /// </summary>
        public bool isCyclic;
        /// <summary>
        /// Input and output offsets are separate byte and bit pairs, so one object holds both
        /// positions whatever direction says.
        /// </summary>
        public int inputByteOffset;
        public int inputBitOffset;
        public int outputByteOffset;
        public int outputBitOffset;
        public String name;

        /// <summary>
        /// Each use flag stands beside its float value, which is stored whether or not the flag is
        /// set.
        /// </summary>
        public bool useMinValue;
        public bool useMaxValue;
        public bool useDefValue;
        public float defValue;
        public float minValue;
        public float maxValue;
        public bool isVirtual;
        public bool isGeneral;
        public bool isFixed;
    }
}
