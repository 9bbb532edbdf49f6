using System.Collections.Generic;

namespace QuameTix.Protocols.BAC
{
    /// <summary>
    ///     Object that defines the value filledin from IP-MAPS Client
    /// </summary>
    public class BACNetClientObject
    {
        /// <summary>
        ///     Object type
        /// </summary>
        public BacnetType typeIndex;

        /// <summary>
        ///     Index of the parent device
        /// </summary>
        public int devIndex;

        /// <summary>
        ///     BACnet instance (from 0 to 4194303)
        /// </summary>
        public int bacInstance;

        /// <summary>
        ///     [Not in use] - Type parameter (cfg files v2)
        /// </summary>
        public int param;

        /// <summary>
        ///     Whether this object is active, an not exported to the BACnet device
        /// </summary>
        public bool active;

        /// <summary>
        ///     Full object id number
        /// </summary>
        public int objectID;

        /// <summary>
        ///     User defined BACnet object description
        /// </summary>
        public string description;

        /// <summary>
        ///     External ID number
        /// </summary>
        public int externalID;

        /// <summary>
        ///     Configuration ID number
        /// </summary>
        public short configID;

        /// <summary>
        ///     List of conversion IDs (which IDs to use arithmetic operation)
        /// </summary>
        public List<ConversionId> operationIDs;

        /// <summary>
        ///     List of conversion IDs (which IDs to use filter operation)
        /// </summary>
        public List<ConversionId> filterIDs;

        /// <summary>
        ///     Which conversion ID to use (cfg files v1)
        /// </summary>
        public short conversionID;

        /// <summary>
        ///     Whether Virtual or Physiscal point
        /// </summary>
        public bool isVirtual;

        /// <summary>
        ///     Whether this is a fixed or managed point
        /// </summary>
        public bool isFixed;

        /// <summary>
        ///     Whether this point is a general point for mapping
        /// </summary>
        public bool isGeneral;

        /// <summary>
        ///     Creates a copy of itself and returns an instance of a copy
        /// </summary>
        /// <returns>A copy of itself</returns>
        public BACNetClientObject CopyTo()
        {
            // Shallow copy. operationIDs and filterIDs are the same list instances as in this
            // object, so a change through one object shows in the other.
            return new BACNetClientObject
            {
                typeIndex = typeIndex,
                param = param,
                operationIDs = operationIDs,
                objectID = objectID,
                isVirtual = isVirtual,
                isGeneral = isGeneral,
                isFixed = isFixed,
                filterIDs = filterIDs,
                active = active,
                bacInstance = bacInstance,
                configID = configID,
                conversionID = conversionID,
                description = description,
                devIndex = devIndex,
                externalID = externalID
            };
        }

        /// <summary>
        ///     Copies all properties from a baseObject
        /// </summary>
        /// <param name="baseObject">Object to be copied from</param>
        public void CopyFrom(BACNetClientObject baseObject)
        {
            // Copies references for operationIDs and filterIDs. The lists stay shared with
            // baseObject.
            active = baseObject.active;
            bacInstance = baseObject.bacInstance;
            configID = baseObject.configID;
            conversionID = baseObject.conversionID;
            description = baseObject.description;
            devIndex = baseObject.devIndex;
            externalID = baseObject.externalID;
            filterIDs = baseObject.filterIDs;
            isFixed = baseObject.isFixed;
            isGeneral = baseObject.isGeneral;
            isVirtual = baseObject.isVirtual;
            objectID = baseObject.objectID;
            operationIDs = baseObject.operationIDs;
            param = baseObject.param;
            typeIndex = baseObject.typeIndex;
        }

        /// <summary>
        ///     Copy constructor. Initialises a new instance of BACNetClientObject with the values from a base object.
        /// </summary>
        /// <param name="baseObj">Base object to be copied from</param>
        public BACNetClientObject(BACNetClientObject baseObj)
        {
            // Inherits the shared-list behaviour of CopyFrom. Throws if baseObj is null.
            CopyFrom(baseObj);
        }

        /// <summary>
        ///     Default constructor. Initialises a new instance of BACNetClientObject
        /// </summary>
        public BACNetClientObject()
        {
        }
    } // End class BACNetClientObject
}
