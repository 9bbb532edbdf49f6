namespace QuameTix.Protocols.ASCII
{
    /// <summary>
    /// Access mode of an ASCII object. The value is the number in front of its text in the
    /// signal table ("0: Read", "1: Write", "2: Read / Write").
    /// </summary>
    public enum AsciiReadWrite
    {
        READ = 0,
        WRITE = 1,
        READ_WRITE = 2
    }

    /// <summary>
    /// Value kind of an ASCII object: "0: Analog" or "1: Digital" in the signal table.
    /// </summary>
    public enum AsciiAdMode
    {
        ANALOG = 0,
        DIGITAL = 1
    }
}
