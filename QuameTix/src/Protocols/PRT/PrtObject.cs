/*
 * Holds one PRT signal's configuration as public fields, and the layout and conversion helpers
 * read and replace these objects. The copy constructor, CopyFrom and CopyTo all copy the same set
 * of fields. The two conversion lists are copied by reference, so copies share those lists with
 * their source. An offset of -1 means no position is assigned. A bit offset of -1 next to a valid
 * byte offset marks a whole-word value.
 */
using System.Collections.Generic;

namespace QuameTix.Protocols.PRT
{
    public class PrtObject
    {
        public short externalID;

        /// <summary>
        /// Used as the key when offset layouts are written back and when changed objects are
        /// tracked during conversion index remapping, so it is expected to be unique within a list.
        /// </summary>
        public short configID;

        public List<ConversionId> operationIDs;
        public List<ConversionId> filterIDs;

        public short conversionID;

        public bool useLinkTables;

        public bool isEnabled;

        public AbDataType dataType;

        public PrtDirection direction;

        public bool isCyclic;

        /// <summary>
        /// The input pair is filled for enabled cyclic inputs and the output pair for enabled
        /// cyclic outputs. Bit offsets run from 0 to 7 within their byte.
        /// </summary>
        public int inputByteOffset;
        public int inputBitOffset;
        public int outputByteOffset;
        public int outputBitOffset;

        public string name;

        public bool useMinValue;
        public bool useMaxValue;
        public bool useDefValue;

        public float defValue;
        public float minValue;
        public float maxValue;

        public bool isVirtual;
        public bool isGeneral;
        public bool isFixed;

        /// <summary>
        /// Returns a new object with the same field values. operationIDs and filterIDs are
        /// assigned, not cloned, so adding to or removing from a list through the copy also changes
        /// the original's list.
        /// </summary>
        public PrtObject CopyTo()
        {
            PrtObject toReturn = new PrtObject();

            toReturn.useMinValue = this.useMinValue;
            toReturn.useMaxValue = this.useMaxValue;
            toReturn.useLinkTables = this.useLinkTables;
            toReturn.useDefValue = this.useDefValue;
            toReturn.outputByteOffset = this.outputByteOffset;
            toReturn.outputBitOffset = this.outputBitOffset;
            toReturn.operationIDs = this.operationIDs;            
            toReturn.name = this.name;
            toReturn.configID = this.configID;
            toReturn.conversionID = this.conversionID;
            toReturn.dataType = this.dataType;
            toReturn.defValue = this.defValue;
            toReturn.direction = this.direction;
            toReturn.externalID = this.externalID;
            toReturn.filterIDs = this.filterIDs;
            toReturn.inputBitOffset = this.inputBitOffset;
            toReturn.inputByteOffset = this.inputByteOffset;
            toReturn.isCyclic = this.isCyclic;
            toReturn.isEnabled = this.isEnabled;
            toReturn.isFixed = this.isFixed;
            toReturn.isGeneral = this.isGeneral;
            toReturn.isVirtual = this.isVirtual;
            toReturn.maxValue = this.maxValue;
            toReturn.minValue = this.minValue;

            return toReturn;
        }

        /// <summary>
        /// Overwrites every field from baseObject. The lists become shared with baseObject in the
        /// same way as in CopyTo.
        /// </summary>
        public void CopyFrom(PrtObject baseObject)
        {
            this.configID = baseObject.configID;
            this.conversionID = baseObject.conversionID;
            this.dataType = baseObject.dataType;
            this.defValue = baseObject.defValue;
            this.direction = baseObject.direction;
            this.externalID = baseObject.externalID;
            this.filterIDs = baseObject.filterIDs;
            this.inputBitOffset = baseObject.inputBitOffset;
            this.inputByteOffset = baseObject.inputByteOffset;
            this.isCyclic = baseObject.isCyclic;
            this.isEnabled = baseObject.isEnabled;
            this.isFixed = baseObject.isFixed;
            this.isGeneral = baseObject.isGeneral;
            this.isVirtual = baseObject.isVirtual;
            this.maxValue = baseObject.maxValue;
            this.minValue = baseObject.minValue;
            this.name = baseObject.name;
            this.operationIDs = baseObject.operationIDs;
            this.outputBitOffset = baseObject.outputBitOffset;
            this.outputByteOffset = baseObject.outputByteOffset;
            this.useDefValue = baseObject.useDefValue;
            this.useLinkTables = baseObject.useLinkTables;
            this.useMaxValue = baseObject.useMaxValue;
            this.useMinValue = baseObject.useMinValue;
        }

        /// <summary>
        /// The offset and conversion helpers use this constructor to replace list entries instead
        /// of changing an object other code may still reference.
        /// </summary>
        public PrtObject(PrtObject baseObject)
        {
            CopyFrom(baseObject);
        }

        public PrtObject()
        {
        }
    }
}
