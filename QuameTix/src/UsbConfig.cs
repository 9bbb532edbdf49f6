/*
 * Plain holder of six boolean switches and two short levels as public fields, with no methods.
 */
namespace QuameTix
{
    public class UsbConfig
    {
        public bool getLogEnabled;
        public bool getProjEnabled;
        public bool saveProjEnabled;
        public bool saveFirmEnabled;
        public bool sponsEnabled;
        public bool commsEnabled;

        public short debugLevel;
        public short verboseLevel;
    }
}
