/*
 * Describes one signal object by integer index fields (ecg, group, binary input, port, signal) and
 * ID fields rather than by object references, along with a read trigger, signal type and three
 * flags. CopyTo builds a new instance from all seventeen fields and CopyFrom overwrites this
 * instance with them; the copy constructor goes through CopyFrom. The operationIDs and filterIDs
 * lists are copied as references, so copies share them.
 */
using System.Collections.Generic;

namespace QuameTix.Protocols.DALI
{
    public class DaliObject
    {
        public int ecgIndex;
        public int groupIndex;
        public int biIndex;
        public int portIndex;
        public DaliReadType triggerPoll;
        public DaliSignalType type;
        public int externalID;
        public int configID;
        public bool useLinkTable;
        /// <summary>
        /// Left null by the parameterless constructor; a list must be assigned before ConversionId
        /// entries can be added.
        /// </summary>
        public List<ConversionId> operationIDs;
        public List<ConversionId> filterIDs;
        public int conversionID;
        public bool isVirtual;
        public bool isFixed;
        public bool isStatus;
        public int signalIndex;
        public int signalSpecIndex;

        /// <summary>
        /// The returned object shares operationIDs and filterIDs with this one, so changing either
        /// list through the copy also changes the source.
        /// </summary>
        public DaliObject CopyTo()
        {
            return new DaliObject
            {
                biIndex = this.biIndex,
                configID = this.configID,
                conversionID = this.conversionID,
                ecgIndex = this.ecgIndex,
                externalID = this.externalID,
                filterIDs = this.filterIDs,
                groupIndex = this.groupIndex,
                isFixed = this.isFixed,
                isStatus = this.isStatus,
                isVirtual = this.isVirtual,
                operationIDs = this.operationIDs,
                portIndex = this.portIndex,
                signalIndex = this.signalIndex,
                signalSpecIndex = this.signalSpecIndex,
                triggerPoll = this.triggerPoll,
                type = this.type,
                useLinkTable = this.useLinkTable
            };
        }

        /// <summary>
        /// Overwrites every field, including both list references; throws on a null argument.
        /// </summary>
        public void CopyFrom(DaliObject baseObject)
        {
            this.useLinkTable = baseObject.useLinkTable;
            this.type = baseObject.type;
            this.triggerPoll = baseObject.triggerPoll;
            this.signalIndex = baseObject.signalIndex;
            this.signalSpecIndex = baseObject.signalSpecIndex;
            this.portIndex = baseObject.portIndex;
            this.operationIDs = baseObject.operationIDs;
            this.isVirtual = baseObject.isVirtual;
            this.isStatus = baseObject.isStatus;
            this.isFixed = baseObject.isFixed;
            this.groupIndex = baseObject.groupIndex;
            this.filterIDs = baseObject.filterIDs;
            this.externalID = baseObject.externalID;
            this.ecgIndex = baseObject.ecgIndex;
            this.conversionID = baseObject.conversionID;
            this.configID = baseObject.configID;
            this.biIndex = baseObject.biIndex;
        }

        public DaliObject(DaliObject baseObject)
        {
            CopyFrom(baseObject);
        }

        public DaliObject()
        {
        }
        
    }
}
