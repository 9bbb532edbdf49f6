/*
 * Gives TcpClient a GetState extension that finds the client's local endpoint among the machine's
 * active TCP connections and pings that connection's remote address. A successful ping reports
 * Established, and anything else reports Unknown.
 */
using System;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Linq;

namespace QuameTix
{
    public static class TCPExtensionMethods
    {
        #region Methods

        public static TcpState GetState(this TcpClient tcpClient)
        {
            try
            {
                Ping ping = new Ping();
                // No match leaves null, which fails at the Send call, and several matches make
                // SingleOrDefault throw; both cases end in the catch, which logs the error and
                // returns Unknown.
                var foo = IPGlobalProperties.GetIPGlobalProperties()
                  .GetActiveTcpConnections()
                  .SingleOrDefault(x => x.LocalEndPoint.Equals(tcpClient.Client.LocalEndPoint));

                PingReply qq = ping.Send(foo.RemoteEndPoint.Address);
                if (qq.Status == IPStatus.Success)
                {
                    return TcpState.Established;
                }
                else
                {
                    return TcpState.Unknown;
                }
            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError(exc);
                return TcpState.Unknown;
            }
        } // GetState
        #endregion
    }
}
