namespace QuameTix.Protocols.BAC
{
    /// <summary>
    ///     BACnet point structure required for configuration and conversion.
    /// </summary>
    public class BACNetObjectIDStruct
    {
        /// <summary>
        ///     Object ID for BACnet object
        /// </summary>
        public int objectID;

        /// <summary>
        ///     External ID to identify the BACnet object
        /// </summary>
        public int externalID;

        /// <summary>
        ///     Physical or Virtual BACnet object
        /// </summary>
        public bool isVirtual;

        /// <summary>
        ///     Fixed (True) or Managed (False) BACnet object
        /// </summary>
        public bool isGeneral;

        /// <summary>
        ///     Returns a copy of itself.
        /// </summary>
        /// <returns>Copy of itself.</returns>
        public BACNetObjectIDStruct CopyTo()
        {
            // Every field is a value type, so the copy is independent.
            return new BACNetObjectIDStruct
            {
                objectID = objectID,
                isVirtual = isVirtual,
                isGeneral = isGeneral,
                externalID = externalID
            };
        }

        /// <summary>
        ///     Copies the properties from a different <see cref="BACNetObjectIDStruct" /> instance.
        /// </summary>
        /// <param name="baseObject">Object to be copied from.</param>
        public void CopyFrom(BACNetObjectIDStruct baseObject)
        {
            externalID = baseObject.externalID;
            isGeneral = baseObject.isGeneral;
            isVirtual = baseObject.isVirtual;
            objectID = baseObject.objectID;
        }

        /// <summary>
        ///     Default constructor. Initialises a new instance of BACNetObjectIDStruct, sets everything to empty.
        /// </summary>
        public BACNetObjectIDStruct()
        {
        }

        /// <summary>
        ///     Copy constructor. Initialises a new instance of BACNetObjectIDStruct.
        ///     Copies all parameter values from a baseObject to a new instance of this object.
        /// </summary>
        /// <param name="baseObject">Base object.</param>
        public BACNetObjectIDStruct(BACNetObjectIDStruct baseObject)
        {
            CopyFrom(baseObject);
        }
    } // End class BACNetObjectIDStruct
}
