/*
 * Estimates the state of a TCP client's connection. It finds the system's active TCP connection
 * whose local endpoint matches the client's socket, then pings that connection's remote address.
 * Each step runs only if the step before produced a value, so a failure anywhere falls through to
 * Unknown. A caught exception is wrapped and logged once before the method returns.
 */
namespace QuameTix
{
    using QuameTix.Common.Exceptions;
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;

    public static class TcpExtensionMethods
    {
        /// <summary>
        /// Returns Established only when the ping succeeds. Unknown covers a null client, a missing
        /// socket, no matching connection, a failed ping and any caught exception, so it does not
        /// prove the connection is closed.
        /// </summary>
        public static TcpState GetState(this TcpClient tcpClient)
        {
            Ping ping = new Ping();
            IPGlobalProperties iPGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            TcpConnectionInformation[] source = null;
            // Because a failure leaves the next step's input null and skips the remaining steps,
            // at most one exception is ever stored here.
            JalvirixException error = null;
            if (iPGlobalProperties != null)
            {
                try
                {
                    source = iPGlobalProperties.GetActiveTcpConnections();
                }
                catch (NetworkInformationException ex)
                {
                    error = new JalvirixException("NetworkInformationException retrieving active tcp connections", ex);
                }
            }
            EndPoint localEP;
            localEP = null;
            // When the connection table could not be read or the client has no socket, localEP
            // stays null and the lookup and ping are skipped.
            if (source != null && tcpClient != null && tcpClient.Client != null)
            {
                try
                {
                    localEP = tcpClient.Client.LocalEndPoint;
                }
                catch (SocketException ex2)
                {
                    error = new JalvirixException("SocketException retrieving tcpClient Local EndPoint", ex2);
                }
                catch (ObjectDisposedException ex3)
                {
                    error = new JalvirixException("ObjectDisposedException retrieving tcpClient Local EndPoint", ex3);
                }
            }
            TcpConnectionInformation tcpConnectionInformation;
            tcpConnectionInformation = null;
            if (localEP != null)
            {
                try
                {
                    // EndPoint.Equals compares by value, so both address and port must agree; with
                    // no match FirstOrDefault yields null and no ping is sent.
                    tcpConnectionInformation = source.FirstOrDefault((TcpConnectionInformation x) => x.LocalEndPoint.Equals(localEP));
                }
                catch (ArgumentNullException ex4)
                {
                    error = new JalvirixException("ArgumentNullException retrieving tcp connection by local endpoint", ex4);
                }
            }
            PingReply pingReply;
            pingReply = null;
            if (tcpConnectionInformation != null && tcpConnectionInformation.RemoteEndPoint != null)
            {
                IPAddress address = tcpConnectionInformation.RemoteEndPoint.Address;
                if (address != null)
                {
                    try
                    {
                        // A reply with a non-success status, such as a timeout, is not an
                        // exception and still leads to Unknown below.
                        pingReply = ping.Send(address);
                    }
                    catch (PingException ex5)
                    {
                        error = new JalvirixException("PingException sending ping", ex5);
                    }
                    catch (NotSupportedException ex6)
                    {
                        error = new JalvirixException("NotSupportedException sending ping", ex6);
                    }
                    catch (ArgumentNullException ex7)
                    {
                        error = new JalvirixException("ArgumentNullException sending ping", ex7);
                    }
                    catch (ObjectDisposedException ex8)
                    {
                        error = new JalvirixException("ObjectDisposedException sending ping", ex8);
                    }
                    catch (InvalidOperationException ex9)
                    {
                        error = new JalvirixException("InvalidOperationException sending ping", ex9);
                    }
                }
            }
            // Logs the failure once, after all steps have run, instead of inside each catch.
            if (error != null)
            {
                JalvirixLog.WriteError("Making ping with GetState", error);
            }
            if (pingReply != null && pingReply.Status.Equals(IPStatus.Success))
            {
                return TcpState.Established;
            }
            else
            {
                return TcpState.Unknown;
            }
        }
    }
}
