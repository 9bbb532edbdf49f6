namespace QuameTix.Protocols.BAC
{
    /// <summary>
    /// Fixed values the BACnet server shares with the gateway.
    /// </summary>
    internal static class IntegrationConstants
    {
        /// <summary>
        /// Longest BACnet object name, used when a project gives no BACnameLength (the router's
        /// default too) and named by message_BACnetNameExceeds64char.
        /// </summary>
        public const int defaultMaxBACnetNameLength = 64;
    }
}
