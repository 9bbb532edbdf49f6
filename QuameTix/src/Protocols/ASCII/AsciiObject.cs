/*
 * Holds one ASCII signal's settings (text, read/write and analog/digital modes, IDs, conversion
 * lists and flags) and copies them between instances. CopyTo builds a new object from this one,
 * CopyFrom overwrites this one from another, and the copy constructor just runs CopyFrom. All
 * three paths copy the same fifteen fields.
 */
using System.Collections.Generic;

namespace QuameTix.Protocols.ASCII
{
    #region --Interface--

    public class AsciiObject : Common.Models.IModel<AsciiObject>
    {
        //Line
        public string description;

        public string asciiString;
        public AsciiReadWrite rwMode;
        public bool sponsEnabled;

        //Point
        public AsciiAdMode adMode;

        public bool isEnabled;
        public short externalID;
        public int configID;
        public bool useLinkTable;
        /// <summary>
        /// CopyTo and CopyFrom assign operationIDs and filterIDs by reference, so a copy and its
        /// source share the same two lists, and an edit made through either one shows in both.
        /// </summary>
        public List<ConversionId> operationIDs;
        public List<ConversionId> filterIDs;
        public int conversionID;

        public bool isVirtual;
        public bool isFixed;

        //ASCII control
        public bool isGeneral;    //Used by scan to determine is a signal is general (IDU = 100)

        /// <summary>
        /// Leaves this object untouched. Unlike PALine.CopyTo it does not call ToList, so the two
        /// lists stay shared with the new object.
        /// </summary>
        public AsciiObject CopyTo()
        {
            var newObj = new AsciiObject()
            {
                useLinkTable = this.useLinkTable,
                sponsEnabled = this.sponsEnabled,
                rwMode = this.rwMode,
                operationIDs = this.operationIDs,
                isVirtual = this.isVirtual,
                isGeneral = this.isGeneral,
                adMode = this.adMode,
                asciiString = this.asciiString,
                configID = this.configID,
                conversionID = this.conversionID,
                description = this.description,
                externalID = this.externalID,
                filterIDs = this.filterIDs,
                isEnabled = this.isEnabled,
                isFixed = this.isFixed
            };

            return newObj;
        }

        public void CopyFrom(AsciiObject baseObject)
        {
            this.adMode = baseObject.adMode;
            this.asciiString = baseObject.asciiString;
            this.configID = baseObject.configID;
            this.conversionID = baseObject.conversionID;
            this.description = baseObject.description;
            this.externalID = baseObject.externalID;
            this.filterIDs = baseObject.filterIDs;
            this.isEnabled = baseObject.isEnabled;
            this.isFixed = baseObject.isFixed;
            this.isGeneral = baseObject.isGeneral;
            this.isVirtual = baseObject.isVirtual;
            this.operationIDs = baseObject.operationIDs;
            this.rwMode = baseObject.rwMode;
            this.sponsEnabled = baseObject.sponsEnabled;
            this.useLinkTable = baseObject.useLinkTable;
        }

        /// <summary>
        /// CopyFrom reads baseObject at once, so passing null throws NullReferenceException.
        /// </summary>
        public AsciiObject(AsciiObject baseObject)
        {
            CopyFrom(baseObject);
        }

        public AsciiObject()
        {
        }
    }

    #endregion --Interface--
}
