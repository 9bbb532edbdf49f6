/*
 * Reports whether a serial port is present by looking for its name among the ports the system
 * lists; any exception is logged and treated as not connected.
 */
namespace QuameTix
{
    using System;
    using System.IO.Ports;
    using System.Management;

    public static class ComExtensionMethods
    {
        public static bool IsConnected(this SerialPort serialPort)
        {
            try
            {
                string[] portNames = SerialPort.GetPortNames();
                foreach (string str in portNames)
                {
                    // The match uses string equality, so it is exact and case-sensitive: "COM3"
                    // does not match "com3".
                    if (serialPort.PortName == str) return true;
                }
                return false;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }
    }
}
