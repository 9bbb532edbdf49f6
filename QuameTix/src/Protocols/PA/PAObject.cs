using System.Collections.Generic;

namespace QuameTix.Protocols.PA
{
    /// <summary>
    /// One signal of a unit, with its addressing, conversion and scan flags.
    /// </summary>
    public class PAObject
    {
        public int unitID;           //CS in point units
        public int ouID;             //OU unit (general conditioning signals CS and AS, maintenance signals and heater signals
        public int lineIdx;          //CH
        public short externalID;     //ID
        public int configID;
        public bool useLinkTable;
        public List<ConversionId> operationIDs;
        public List<ConversionId> filterIDs;
        public int conversionID;     //C

        //Parameters (JSON)
        public bool isVirtual;

        public bool isFixed;

        //PA control
        public bool isStatus;    //Used by scan to determine status/command signals

        public bool isIndoorSignal; //Used to determine if the signal will pass matching filter based on point index
        public int signalIndex;    //ID to filter signal properties in scans
        public int signalSpecIndex; //Used in point config to define thesignals that need their priority order modified

        /// <summary>
        /// operationIDs and filterIDs are copied by reference, so the copy and the source share the
        /// same lists. Replace a list instead of editing it when the two must differ.
        /// </summary>
        public PAObject CopyTo()
        {
            var newObj = new PAObject()
            {
                unitID = this.unitID,
                ouID = this.ouID,
                lineIdx = this.lineIdx,
                externalID = this.externalID,
                configID = this.configID,
                useLinkTable = this.useLinkTable,
                operationIDs = this.operationIDs,
                filterIDs = this.filterIDs,
                conversionID = this.conversionID,

                isVirtual = this.isVirtual,
                isFixed = this.isFixed,
                isStatus = this.isStatus,
                isIndoorSignal = this.isIndoorSignal,
                signalIndex = this.signalIndex,
                signalSpecIndex = this.signalSpecIndex
            };

            return newObj;
        }

        /// <summary>
        /// Same rules as CopyTo. Both ID lists end up shared with baseObject.
        /// </summary>
        public void CopyFrom(PAObject baseObject)
        {
            this.unitID = baseObject.unitID;
            this.ouID = baseObject.ouID;
            this.lineIdx = baseObject.lineIdx;
            this.externalID = baseObject.externalID;
            this.configID = baseObject.configID;
            this.useLinkTable = baseObject.useLinkTable;
            this.operationIDs = baseObject.operationIDs;
            this.filterIDs = baseObject.filterIDs;
            this.conversionID = baseObject.conversionID;
            this.isVirtual = baseObject.isVirtual;
            this.isFixed = baseObject.isFixed;
            this.isStatus = baseObject.isStatus;
            this.isIndoorSignal = baseObject.isIndoorSignal;
            this.signalIndex = baseObject.signalIndex;
            this.signalSpecIndex = baseObject.signalSpecIndex;
        }

        public PAObject(PAObject baseObject)
        {
            CopyFrom(baseObject);
        }

        public PAObject()
        {
        }
    }
}
