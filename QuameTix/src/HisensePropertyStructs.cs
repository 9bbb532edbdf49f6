using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuameTix
{
    /// <summary>
    /// Units in Hisense Property Interface
    /// </summary>
    public struct HSUnit
    {
        /// <summary>
        /// Index of Hisense unit in array.
        /// </summary>
        public int idx;
        /// <summary>
        /// Text description of HS unit.
        /// </summary>
        public string description;
        /// <summary>
        /// State of HS unit being used or not.
        /// </summary>
        public bool enabled;
        /// <summary>
        /// The Hitach type: SplitSystem (SS), FreeCube (FC), VRF or InelBox (IB)
        /// </summary>
        public HSUnitType type;
        /// <summary>
        /// Index of Indoor Unit used for describing InelBox or FreeCube units.
        /// It is the Air Conditioning Unit index in IUController object.
        /// </summary>
        public int indoorUnit;
        /// <summary>
        /// Index of Outdoor Unit used for describing VRF units.
        /// It is the Air Conditioning Unit index in OUController object.
        /// </summary>
        public int outdoorUnit;
    };
}
