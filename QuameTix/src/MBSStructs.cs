using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuameTix
{
    public struct MBSObject
    {
        public string description;
        public int externalID;
        public int configID;
        public bool useLinkTables;
        /// <summary>
        /// Indication weather an MBS object should be shown on the main Object list.
        /// As this would only be hidden if there's an object overlapping it, this value
        /// will tell us if it's an actually visible object or one hidden by another.
        /// </summary>
        public bool isEnabled;

        public int lenbits;
        public MBMObjectType format;
        public int address;
        public int bit;
        public MBSReadWrite readWrite;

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
        public int conversionID;
        public bool isVirtual;
        public bool isFixed;
        public bool isGeneral;
    }

    /// <summary>
    /// READ, TRIGGER and READWRITE take 0, 1 and 2 in declaration order, so inserting a member
    /// renumbers the ones after it. NOT_DEFINED stays -1. An unset field reads as READ, not
    /// NOT_DEFINED.
    /// </summary>
    public enum MBSReadWrite
    {
        READ,
        TRIGGER,
        READWRITE,
        NOT_DEFINED = -1
    }
}
