/*
 * Defines two data classes, each with a copy constructor, a CopyFrom that overwrites the current
 * instance and a CopyTo that returns a new one. Copies are shallow: value fields are duplicated,
 * but reference fields are shared between source and copy.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using QuameTix.Common;

namespace QuameTix.Protocols.SM
{
    public class SMObject : Common.Models.IModel<SMObject>
    {
        public int unitID;
        public int OUid;
        public Int16 externalID;
        public int configID;
        public bool useLinkTable;
        /// <summary>
        /// Holds a reference to a list, so a copy made by CopyTo or CopyFrom points at the same
        /// list object rather than a duplicate.
        /// </summary>
        public List<ConversionId> operationIDs;
        public List<ConversionId> filterIDs;
        public int conversionID;
        public bool isVirtual;
        public bool isFixed;
        public bool isStatus;
        public bool isIndoorSignal;
        public int signalIndex;
        public int signalSpecIndex;

        /// <summary>
        /// Delegates to CopyFrom, so the new object shares the operationIDs and filterIDs lists
        /// with baseObject, and a null argument throws.
        /// </summary>
        public SMObject(SMObject baseObject)
        {
            CopyFrom(baseObject);
        }

        public SMObject()
        {
        }

        /// <summary>
        /// Sets all fourteen fields on a new instance; because both ID lists are assigned by
        /// reference, adding to or removing from a list through either object changes it for both.
        /// </summary>
        public SMObject CopyTo()
        {
            return new SMObject
            {
                configID = configID,
                conversionID = conversionID,
                externalID = externalID,
                filterIDs = filterIDs,
                isFixed = isFixed,
                isIndoorSignal = isIndoorSignal,
                isStatus = isStatus,
                isVirtual = isVirtual,
                operationIDs = operationIDs,
                OUid = OUid,
                signalIndex = signalIndex,
                signalSpecIndex = signalSpecIndex,
                unitID = unitID,
                useLinkTable = useLinkTable
            };
        }

        /// <summary>
        /// Assigns the same fourteen fields as CopyTo, in a different order that has no effect on
        /// the result, and replaces this object's list references with baseObject's.
        /// </summary>
        public void CopyFrom(SMObject baseObject)
        {
            useLinkTable = baseObject.useLinkTable;
            unitID = baseObject.unitID;
            signalSpecIndex = baseObject.signalSpecIndex;
            signalIndex = baseObject.signalIndex;
            OUid = baseObject.OUid;
            operationIDs = baseObject.operationIDs;
            isVirtual = baseObject.isVirtual;
            isStatus = baseObject.isStatus;
            isIndoorSignal = baseObject.isIndoorSignal;
            isFixed = baseObject.isFixed;
            filterIDs = baseObject.filterIDs;
            externalID = baseObject.externalID;
            conversionID = baseObject.conversionID;
            configID = baseObject.configID;
        }
    }
    public class SMUnit
    {
        public SmUnitType type;
        public int idx;
        public int indoorUnit;
        public int outdoorUnit;
        public string description;
        public bool enabled;
        /// <summary>
        /// Copied by plain assignment in both copy methods, so if SmTempSensor is a class the two
        /// units share one sensor object.
        /// </summary>
        public SmTempSensor tempSensor;

        /// <summary>
        /// Returns a new unit with all seven fields assigned; the description string cannot change
        /// in place, so sharing it is harmless.
        /// </summary>
        public SMUnit CopyTo()
        {
            return new SMUnit
            {
                type = type,
                idx = idx,
                indoorUnit = indoorUnit,
                outdoorUnit = outdoorUnit,
                description = description,
                enabled = enabled,
                tempSensor = tempSensor
            };
        }

        /// <summary>
        /// Overwrites all seven fields from baseObject; passing null throws NullReferenceException.
        /// </summary>
        public void CopyFrom(SMUnit baseObject)
        {
            this.type = baseObject.type;
            this.idx = baseObject.idx;
            this.indoorUnit = baseObject.indoorUnit;
            this.outdoorUnit = baseObject.outdoorUnit;
            this.description = baseObject.description;
            this.enabled = baseObject.enabled;
            this.tempSensor = baseObject.tempSensor;
        }

        public SMUnit(SMUnit baseObject)
        {
            CopyFrom(baseObject);
        }

        public SMUnit()
        {
        }
    }
}
