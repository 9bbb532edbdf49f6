/*
 * Treats a serial port as connected when its name appears in the list from
 * V6CommObject.DiscoverSerialPorts; any exception during discovery yields false.
 */
using System.IO.Ports;

namespace SelroTor {
    public static class ComExtensionMethods
    {
        public static bool IsConnected(this SerialPort serialPort) {
            try {
              foreach (string pname in V6CommObject.DiscoverSerialPorts()) {
                if(serialPort.PortName == pname) {
                    return true;
                }
              }
              return false;
            } catch (System.Exception) {
              return false;
            }
        }
    }
}
