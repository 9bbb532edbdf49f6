/*
 * Outcome codes for sending data; NO_ERROR is last, with value 4.
 */
namespace SelroTor.Enums
{
    public enum DataSentError
    {
        NotConnected,
        ReadyMessageNotReceived,
        XModemTransferError,
        ReconnectMessageNotReceived,
        NO_ERROR
    }
}
