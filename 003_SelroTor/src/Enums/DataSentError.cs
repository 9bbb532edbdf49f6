namespace SelroTor.Enums
{
    public enum DataSentError
    {
        NOT_CONNECTED,
        READY_NOT_RECEIVED,
        ERROR_TRANSFER,
        OK_NOT_RECEIVED,
        NO_ERROR
    }
}
