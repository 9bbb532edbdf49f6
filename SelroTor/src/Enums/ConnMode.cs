namespace SelroTor.Enums
{
    /// <summary>
    /// Communication mode used
    /// </summary>
    public enum ConnMode
    {
        /// <summary>
        /// Serial communication interface
        /// </summary>
        Serial,
        /// <summary>
        /// TCP connection interface
        /// </summary>
        TCP
    }
}
