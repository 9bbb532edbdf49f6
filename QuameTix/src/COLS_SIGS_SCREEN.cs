namespace QuameTix
{
    /// <summary>
    /// Columns of the signals table that every project fills first: the 1-based signal number,
    /// then the enabled check box.
    /// </summary>
    public enum COLS_SIGS_SCREEN
    {
        sc_number = 0,
        cb_enabled = 1
    }
}
