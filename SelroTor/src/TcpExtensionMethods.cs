using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace SelroTor
{
    public static class TcpExtensionMethods {

        public static TcpState GetState(this TcpClient tcpClient, out String errorMessage) {
            Ping pingTest = new Ping();
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            TcpConnectionInformation[] tcpConnections = null;
            EndPoint tcpClientLocalEndPoint = null;
            TcpConnectionInformation matchingTcpConnection = null;
            PingReply pingReply = null;

            //
            // Examine IPGlobalProperties
            //
            errorMessage = null;
            if (ipGlobalProperties != null) {
                try {
                    // A failure here leaves tcpConnections null, which skips the endpoint lookup
                    // and ping, so the result is Unknown.
                    tcpConnections = ipGlobalProperties.GetActiveTcpConnections();
                }
                catch (NetworkInformationException) {
                    errorMessage = "NetworkInformationException retrieving active tcp connections";
                }
            }
 
 
            //
            // See if the client is connected -
            //     (You know this immediately, so no need to Ping if the TCP is closing)
            //
            if (tcpClient.Connected == false) {
                // This returns before any ping, so a closed client costs no network traffic;
                // errorMessage may still hold the connection-listing error.
                return TcpState.Closed;
            }


            //
            // Obtain the Local EndPoint
            //
            if (tcpConnections != null && tcpClient != null && tcpClient.Client != null) {
                try {
                    tcpClientLocalEndPoint = tcpClient.Client.LocalEndPoint;
                }
                catch (SocketException) {
                   errorMessage = "SocketException retrieving tcpClient Local EndPoint";
                }
                catch (ObjectDisposedException) {
                    errorMessage = "ObjectDisposedException retrieving tcpClient Local EndPoint";
                }
            }


            //
            // With the Local EndPoint, see if there is a matching TCP Connection
            //
            if (tcpClientLocalEndPoint != null) {
                try {
                    // Matching uses the local endpoint only, because the client's local port
                    // identifies its entry among the system's connections.
                    matchingTcpConnection = tcpConnections.FirstOrDefault(x => x.LocalEndPoint.Equals(tcpClientLocalEndPoint));
                }
                catch (ArgumentNullException) {
                    errorMessage = "ArgumentNullException retrieving tcp connection by local endpoint";
                }
            }
 
 
            //
            // With a matching connection, now try to Ping it - if it responds, it is Established
            //    There are combinations where Active State will result in a failed Ping ...
            //    (Meaning that the TCP thinks it is established, but really isn't)
            //
            if (matchingTcpConnection != null && matchingTcpConnection.RemoteEndPoint != null) {
                IPAddress remoteIp = matchingTcpConnection.RemoteEndPoint.Address;
                if (remoteIp != null) {
                    try {
                        // Send blocks until a reply or its default timeout, so this call can take
                        // several seconds on a dead link.
                        pingReply = pingTest.Send(remoteIp);
                    }
                    catch (PingException) {
                        errorMessage = "PingException sending ping";
                    }
                    catch (NotSupportedException) {
                        errorMessage = "NotSupportedException sending ping";
                    }                             
                    catch (ArgumentNullException) {
                        errorMessage = "ArgumentNullException sending ping";
                    }                                                 
                    catch (ObjectDisposedException) {
                        errorMessage = "ObjectDisposedException sending ping";
                    }                             
                    catch (InvalidOperationException) {
                        errorMessage = "InvalidOperationException sending ping";
                    }
                }
            }


            //
            // Return the combination of these two indications ...
            //     Either the most granular level (Established), or Unknown -
            //         Meaning that the MatchingTcpConnection was not found,
            //         OR it was found, but the Ping on it was not a success ...
            //
            if (pingReply != null && pingReply.Status == IPStatus.Success) {
                // Established needs both a matching system connection and a successful ping; the
                // connection state reported by the system is not consulted.
                return TcpState.Established;
            }

            // Unknown covers no match, a failed ping and any exception caught above; errorMessage
            // holds only the last exception message, or null when nothing threw.
            return TcpState.Unknown;
        }
    }
}
