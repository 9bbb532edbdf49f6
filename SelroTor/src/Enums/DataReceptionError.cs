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
        NotConnected,
        /// <summary>
        /// The READY from the interface has not been received
        /// </summary>
        NoReadyFromDevice,
        ReceivedActualProject,
        InvalidDataToReceive,
        NoOkFromDevice,
        /// <summary>
        /// NO_ERROR is 5, so a default value of this enum reads as NotConnected, not success.
        /// </summary>
        NO_ERROR
    }
}
