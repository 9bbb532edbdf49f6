/*
 * Adds an IsConnected check to SerialPort that reports true only when the port's name exactly
 * matches, case included, a name in the system's current port list; any exception is logged and
 * yields false.
 */
using System;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace QuameTix
{
    public static class COMExtensionMethods
    {
        #region Methods

        public static Boolean IsConnected(this SerialPort serialPort)
        {
            try
            {
                foreach (String s in SerialPort.GetPortNames())
                {
                    if (serialPort.PortName == s)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError(exc);
                return false;
            }
        } // IsConnected
        #endregion
    }
}
