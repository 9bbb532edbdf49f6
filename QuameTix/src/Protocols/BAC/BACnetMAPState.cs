using System.Collections.Generic;
using System.Linq;

namespace QuameTix.Protocols.BAC
{
    /// <summary>
    ///     This object defines BACnet options for multistate
    /// </summary>
    public class BACnetMAPState
    {
        /// <summary>
        ///     Multistate option name to identify the multistate
        /// </summary>
        public string name;

        /// <summary>
        ///     Multistate state index
        /// </summary>
        public int index;

        /// <summary>
        ///     Amount of states for this multistate
        /// </summary>
        public int numberOfElements;

        /// <summary>
        ///     Default state index
        /// </summary>
        public int defaultState;

        /// <summary>
        ///     List of unconverted values corresponding to the state index.
        /// </summary>
        public List<int> values;

        /// <summary>
        ///     Returns a copy of itself.
        /// </summary>
        /// <returns>Copy of itself</returns>
        public BACnetMAPState CopyTo()
        {
            // Shallow copy. The values list is shared with this object.
            return new BACnetMAPState
            {
                values = values,
                numberOfElements = numberOfElements,
                defaultState = defaultState,
                index = index,
                name = name
            };
        }

        /// <summary>
        ///     Copies the properties from a different <see cref="BACnetMAPState" /> instance
        /// </summary>
        /// <param name="baseObject">Object to be copied from</param>
        public void CopyFrom(BACnetMAPState baseObject)
        {
            name = baseObject.name;
            index = baseObject.index;
            defaultState = baseObject.defaultState;
            numberOfElements = baseObject.numberOfElements;
            // The values list is shared with baseObject, not cloned.
            values = baseObject.values;
        }

        /// <summary>
        ///     Copy constructor. Sets the values equal to the baseObject object values.
        /// </summary>
        /// <param name="baseObject">Object to be copied from.</param>
        public BACnetMAPState(BACnetMAPState baseObject)
        {
            CopyFrom(baseObject);
        }

        /// <summary>
        ///     Default constructor. Initialises a new instance of BACnetMAPState with empty values
        /// </summary>
        public BACnetMAPState()
        {
        }
    }
}
