namespace FujitsuMessages
{
    /// <summary>
    /// Signal-count licences of the air-unit gateways, by the number the device reports as its
    /// licence (the Modbus and BACnet projects compare with the same number).
    /// </summary>
    public enum License
    {
        SIGNALTAGS_100 = 16
    }
}
