namespace QuameTix.Protocols.PA
{
    /// <summary>
    /// Licence limits of the PA gateways: units, signals and lines that each licence allows.
    /// </summary>
    public static class PATexas
    {
        public const int MAX_16UNITS = 16;
        public const int MAX_64UNITS = 64;
        public const int MAX_128UNITS = 128;
        public const int MAX_1500OBJS = 1500;
        public const int MAX_3000OBJS = 3000;
        public const int MAX_TWO_LINES = 2;
    }
}
