namespace QuameTix
{
    /// <summary>
    /// Unit of JalvirixUpdater.RemindLaterAt: how long "Remind me later" postpones the update
    /// message.
    /// </summary>
    public enum RemindLaterFormat
    {
        Minutes,
        Hours,
        Days
    }
}
