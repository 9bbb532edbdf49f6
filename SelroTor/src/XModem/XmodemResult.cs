namespace SelroTor.XModem
{
    /// <summary>
    /// One of these results will be raised on the callback function
    /// signalling the result of any data transfer using XModem
    /// </summary>
    public enum XmodemResult
    {
        /// <summary>
        /// The data was transferred without errors
        /// </summary>
        OK,
        /// <summary>
        /// The remote XModem has cancelled the transmission
        /// </summary>
        ERROR_CANCELREMOTE,
        /// <summary>
        /// An error occurred during transmission without specifying a causant
        /// </summary>
        ERROR_TRANSMISSION,
        /// <summary>
        /// No sync block was received during the define period
        /// </summary>
        ERROR_SYNC,
        /// <summary>
        /// ACK was not received after sending a EOT block
        /// </summary>
        ERROR_EOT,
        /// <summary>
        /// Initialization of some of the variables failed
        /// </summary>
        ERROR_INITIALIZE
    }

}
