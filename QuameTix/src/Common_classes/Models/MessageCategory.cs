namespace QuameTix.Common_classes.Models
{
    /// <summary>
    /// Category of a line in the diagnostic consoles and the message log.
    /// </summary>
    public enum MessageCategory
    {
        MSG_DEBUG,
        MSG_INFO,
        MSG_ERROR,
        /// <summary>
        /// Message sent to the device.
        /// </summary>
        MSG_TX,
        /// <summary>
        /// Message received from the device.
        /// </summary>
        MSG_RX
    }
}
