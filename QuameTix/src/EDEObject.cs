using System.Xml.Serialization;

namespace QuameTix
{
    /// <summary>
    /// EDE file export objects.
    /// </summary>
    public struct EDEObject
    {

        /// <summary>
        /// The BACnet object name.
        /// </summary>
        public string bacName;
        /// <summary>
        /// The device index this EDE object belongs to.
        /// </summary>
        public int devIndex;

        /// <summary>
        /// The BACnet type this EDE object represents.
        /// </summary>
        public BACNetType type;

        /// <summary>
        /// The BACnet instance of this EDE object.
        /// </summary>
        public int instance;
    }
}
