/*
 * Holds one port's settings together with its lists of DaliEcg, DaliGroup and DaliBinaryInput
 * entries, plus a fail-safe level, an enable flag and a signal mode. Only the parameterless
 * constructor allocates the three lists. The copy paths pass list references across, so a copied
 * port and its source share the same lists and entries.
 */
using System.Collections.Generic;

namespace QuameTix.Protocols.DALI
{
    public class DaliPort
    {
        public int index;
        public bool updateOnInit;
        public bool powerBus;
        public int channelID;
        public List<DaliEcg> ecgList;
        public List<DaliGroup> groupList;
        public List<DaliBinaryInput> binaryInputs;
        public float failSafeLevel;
        public bool enabledFailsafe;
        public DALIFailSignalMode failSignalMode;

        /// <summary>
        /// The object initialiser runs the parameterless constructor first, so three empty lists
        /// are allocated and then immediately replaced by this port's lists.
        /// </summary>
        public DaliPort CopyTo()
        {
            return new DaliPort
            {
                updateOnInit = this.updateOnInit,
                powerBus = this.powerBus,
                index = this.index,
                groupList = this.groupList,
                ecgList = this.ecgList,
                channelID = this.channelID,
                binaryInputs = this.binaryInputs,
                failSafeLevel = this.failSafeLevel,
                enabledFailsafe = this.enabledFailsafe,
                failSignalMode = this.failSignalMode
            };
        }

        public void CopyFrom(DaliPort baseObject)
        {
            this.binaryInputs = baseObject.binaryInputs;
            this.channelID = baseObject.channelID;
            this.ecgList = baseObject.ecgList;
            this.groupList = baseObject.groupList;
            this.index = baseObject.index;
            this.powerBus = baseObject.powerBus;
            this.updateOnInit = baseObject.updateOnInit;
            this.failSafeLevel = baseObject.failSafeLevel;
            this.enabledFailsafe = baseObject.enabledFailsafe;
            this.failSignalMode = baseObject.failSignalMode;
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so if baseObject holds null lists this
        /// port does too.
        /// </summary>
        public DaliPort(DaliPort baseObject)
        {
            CopyFrom(baseObject);
        }

        public DaliPort()
        {
            ecgList = new List<DaliEcg>();
            groupList = new List<DaliGroup>();
            binaryInputs = new List<DaliBinaryInput>();
        }
    }
}
