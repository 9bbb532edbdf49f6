/*
 * Holds one object's settings as public fields: its device index, item number and position,
 * read/write mode, several IDs and lists of operation and filter IDs. CopyTo builds a new instance
 * from this one, while CopyFrom and the copy constructor overwrite this instance from another. All
 * three carry over all fourteen fields.
 */
using System.Collections.Generic;

namespace QuameTix.Protocols.LON
{
    public class LonObject
    {
        public LonReadWriteMode rwMode;
        public int deviceIndex;
        public int snvtNumber;
        public int snvtItem;
        public int address;
        public int externalID;
        public int configID;
        public bool useLinkTables;
        public List<ConversionId> operationIDs;
        public List<ConversionId> filterIDs;
        public int conversionID;
        public bool isVirtual;
        public bool isFixed;
        public bool isGeneral;
        /// <summary>
        /// The operationIDs and filterIDs lists are passed by reference, so the copy shares them.
        /// An item added to either list through the copy also shows up in this instance.
        /// </summary>
        public LonObject CopyTo()
        {
            return new LonObject
            {
                address = address,
                configID = configID,
                conversionID = conversionID,
                deviceIndex = deviceIndex,
                externalID = externalID,
                filterIDs = filterIDs,
                isFixed = isFixed,
                isGeneral = isGeneral,
                isVirtual = isVirtual,
                operationIDs = operationIDs,
                rwMode = rwMode,
                snvtItem = snvtItem,
                snvtNumber = snvtNumber,
                useLinkTables = useLinkTables
            };
        }
        public void CopyFrom(LonObject baseObject)
        {
            useLinkTables = baseObject.useLinkTables;
            snvtNumber = baseObject.snvtNumber;
            snvtItem = baseObject.snvtItem;
            rwMode = baseObject.rwMode;
            operationIDs = baseObject.operationIDs;
            isVirtual = baseObject.isVirtual;
            isGeneral = baseObject.isGeneral;
            isFixed = baseObject.isFixed;
            filterIDs = baseObject.filterIDs;
            externalID = baseObject.externalID;
            deviceIndex = baseObject.deviceIndex;
            conversionID = baseObject.conversionID;
            configID = baseObject.configID;
            address = baseObject.address;
        }
        /// <summary>
        /// Runs CopyFrom on a freshly constructed instance, so passing null throws on the first
        /// field read.
        /// </summary>
        public LonObject(LonObject baseObject)
        {
            CopyFrom(baseObject);
        }

        public LonObject()
        {
        }
    }
}
