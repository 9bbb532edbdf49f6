using System.Linq;

namespace SelroTor.Enums
{
    /// <summary>
    /// The data reception can return the following errors:
    /// </summary>
    public enum DataReceptionError
    {
        /// <summary>
        /// The interface is not connected
        /// </summary>
        NOT_CONNECTED,
        /// <summary>
        /// The READY from the interface has not been received
        /// </summary>
        READY_NOT_RECEIVED,
        INVALID_PROJECT,
        INVALID_DATA,
        OK_NOT_RECEIVED,
        NO_ERROR
    }
}
