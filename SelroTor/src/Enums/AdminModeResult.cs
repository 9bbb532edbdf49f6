using System.Linq;

namespace SelroTor.Enums
{
    /// <summary>
    /// One of these errors will be raised on the callback function
    /// signalling the result of the scan
    /// </summary>
    public enum AdminModeResult
    {
        /// <summary>
        /// No error, data received successfully
        /// </summary>
        OK,
        /// <summary>
        /// The interface is not connected to the device
        /// </summary>
        NOT_CONNECTED,
        /// <summary>
        /// The default response was not received from the device
        /// </summary>
        NO_RESPONSE,
        /// <summary>
        /// The entered password is not valid
        /// </summary>
        INVALID_PWD
    }
}
