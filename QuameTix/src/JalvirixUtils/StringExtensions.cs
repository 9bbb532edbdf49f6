namespace QuameTix.JalvirixUtils
{
    /// <summary>
    /// TypeUtils.ParseParameter called on the text itself, as the bus reply parsers do:
    /// "SA[0C]".ParseParameter() gives "0C".
    /// </summary>
    public static class StringExtensions
    {
        public static string ParseParameter(this string param)
        {
            return TypeUtils.ParseParameter(param);
        }
    }
}
