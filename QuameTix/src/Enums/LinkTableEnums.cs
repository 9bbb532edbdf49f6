namespace QuameTix
{
    /// <summary>
    /// Protocol index of a link table collection (first argument of
    /// LinkTable.CreateLinkTableCollection): the links join communication objects of the
    /// internal side, index 0, as the other projects pass it.
    /// </summary>
    public enum DataSourceType
    {
        COMMINT_TYPE = 0
    }

    /// <summary>
    /// The same protocol index by the name of the link's use: an aggregator that joins several
    /// external signals to one internal object.
    /// </summary>
    public static class linkTableCondition
    {
        public const int AGGREGATOR = (int)DataSourceType.COMMINT_TYPE;
    }
}
