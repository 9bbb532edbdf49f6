namespace QuameTix
{
    /// <summary>
    /// Outdoor unit on the SM side. A default SM_OUUnit has address 0, outside the 1-255 range.
    /// idxCommErr also starts at 0, and no range stated here excludes 0, so an unset comm error
    /// index cannot be told apart by its value.
    /// </summary>
    public struct SM_OUUnit 
    {

        /// <summary>
        /// The Address of this Outdoor unit in the external SM network
        /// 1-255
        /// </summary>
        public int address;
        /// <summary>
        /// Index within comm error signal for this device.
        /// </summary>
        public int idxCommErr;

    }
}
