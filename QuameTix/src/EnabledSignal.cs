namespace QuameTix
{
    /// <summary>
    /// A signal shown in the diagnostic signals table: its configuration id (0-based) and the row
    /// of the table that shows it.
    /// </summary>
    public class EnabledSignal
    {
        public int configID;
        public int rowID;
    }
}
