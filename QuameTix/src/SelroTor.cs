/*
 * Manages the PC side of a link to a device over TCP or a serial port, plus UDP broadcast
 * discovery, and reports every outcome through events. The connect methods open the link and send
 * the first request, then return; replies arrive through ReceiveCallbackTCP, fed by a
 * BackgroundWorker that polls the network stream, or through ReceiveCallbackSerial, fed by the
 * port's DataReceived event. Those callbacks move the status flags, finish the handshake and start
 * the link monitors and the keep-alive thread. Each file or firmware transfer runs on its own
 * thread: it sends a text command, waits for a ready flag, then hands the raw stream or port to
 * XModem while the flags keep the text readers off it. Sockets, streams, the serial port and the
 * reader worker are static, so all instances share one link, and Disconnect tears all of it down.
 */
using QuameTix.Common;
using QuameTix.Common.Exceptions;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Threading;
using QuameTix.Properties;
using System.IO.Ports;
using XModem;
using GlobalSettingsStore;
using Logs;

namespace QuameTix
{
    /*****************************************************************************************/
    // Class for comunications of JalvirixControl software
    /*****************************************************************************************/
    public class SelroTor: IDisposable
    {
        /// <summary>
        /// IsTestByShell upper-cases the first discovered device's appName and then searches it for
        /// this text.
        /// </summary>
        const string APPNAME_TESTBYSHELL = "TESTBYSHELL";

        /// <summary>
        /// 80000 ms equals the pause that MonitorKeepAlive builds from 100 sleeps of 800 ms between
        /// SendSponsStatus events.
        /// </summary>
        private const int MILISECONDS_KEEPALIVE = 80000;
        /// <summary>
        /// Pause between TCP state checks in MonitorTCPClient, so a dropped link can be noticed up
        /// to about 8 s late.
        /// </summary>
        const int MILISECONDS_TCP_PING = 8000;
		/// <summary>
		/// Pause between serial port checks in MonitorSerialClient.
		/// </summary>
		const int MILISECONDS_SERIAL_PING = 8000;
        /// <summary>
        /// MonitorAdminMode sleeps this long, two minutes, before each PWDKEEPALIVE it sends.
        /// </summary>
        const int MILISECONDS_KEEPALIVE_ADMIN = 120000;
        const int MILISECONDS_WAITDATA = 4000;
        /// <summary>
        /// FirmwareValidationThread counts 100 ms sleeps against this value, so it gives up after
        /// 250 sleeps, about 25 s.
        /// </summary>
        const int MILISECONDS_TOUT_FWOK = 25000;
        /// <summary>
        /// SendFirmwareFile counts 10 ms sleeps against this value: 1500 polls, at least 15 s plus
        /// the time spent in DoEvents.
        /// </summary>
        const int MILISECONDS_TOUT_SENDFW = 15000;

        #region Members and properties
        // status
        private bool _isConnected;
        /// <summary>
        /// Set by the connect methods and cleared when the handshake completes. The receive
        /// callbacks treat INFO:END, OK, LOGIN1, Client disconnected or a JalvirixBox reply as
        /// handshake steps only while this is true.
        /// </summary>
        private bool _isConnecting;
        private bool _isWaitingInfo;
        /// <summary>
        /// True only while the reader worker is inside a network read. SendDataToDevice and
        /// ReceiveDataFromDevice spin until it drops, so XModem never starts in the middle of such
        /// a read.
        /// </summary>
        private bool _isTelnetReading;
        /// <summary>
        /// SendFirmware sets this before the XModem transfer. While it is true, the receive
        /// callbacks turn FW...:OK/KO replies into FirmwareUpdateOK or FirmwareUpdateNOK and clear
        /// it, and the reader worker stays idle.
        /// </summary>
        private bool _isSendingFirmware;
        private bool _isWaitingAppInfo;
        private bool _isDiscovering;
        private bool _isSendingData;
        private bool _isReceivingData;
        /// <summary>
        /// Within this class it is read only by AllowSend; it is set from outside through
        /// Restarting.
        /// </summary>
        private bool _isRestarting;
        private bool _isAdminMode;
        /// <summary>
        /// ReceiveCallbackSerial sets this when INFO:STATUS:BL arrives during a serial handshake;
        /// DisableFlags clears it.
        /// </summary>
        private bool _isBLMode;
        /// <summary>
        /// Set true only through ReadyToReceiveData. The Receive* methods wait for it before
        /// starting XModem and clear it once they proceed.
        /// </summary>
        private bool _isReadyToReceiveData;
        /// <summary>
        /// Set true only through ReadyToSendData. StartSendProcess waits for it after writing its
        /// command and clears it before transmitting.
        /// </summary>
        private bool _isReadyToSendData;
        private ConnMode _connectionMode;

        // firmware and reception state
        public bool isReadyToSendFirmware;
        /// <summary>
        /// Expected size of the next incoming file. A caller sets it before ReceivePROJFile,
        /// ReceiveCMPLTFile or ReceiveCFGFile, and it serves both as the XModem receive length and
        /// as the size the result is cut to.
        /// </summary>
        public int totalReceptionBytes;
        /// <summary>
        /// Stop request read by MonitorKeepAlive. Disconnect and StopKeepAlive set it;
        /// StartKeepAlive clears it, and so does the monitor itself as it exits.
        /// </summary>
        private bool stopKeepAlive;

        // device flags
        public bool commsEnabled;
        /// <summary>
        /// UpdateConsoleFlags, UpdateInternalFlags and UpdateExternalFlags write these from device
        /// replies.
        /// </summary>
        public bool internalCommsEnabled;
        public bool externalCommsEnabled;
        public int debugLevel;
        public int internalDebugLevel;
        public int externalDebugLevel;

        // connection parameters
        private int _portIP;
        /// <summary>
        /// ConnectIPTCP copies its address and port here before connecting.
        /// </summary>
        public string addressIP;
        /// <summary>
        /// ConnectSerial copies the chosen COM port name here and compares it with the system's
        /// port names.
        /// </summary>
        public string portSerial;

        // protocols
        private Internal_Protocol _internalProtocol;
        /// <summary>
        /// Both protocol fields start as NOT_DEFINED and are written only through the
        /// InternalProtocol and ExternalProtocol setters.
        /// </summary>
        private External_Protocol _externalProtocol;

        //monitor threads
        private Thread _tcpMonitor;
        private Thread _serialMonitor;
        /// <summary>
        /// Static worker that runs serialTask_DoWork, which polls the TCP stream. ConnectIPTCP
        /// cancels any earlier worker and starts a new one; Disconnect cancels and disposes it.
        /// </summary>
        private static BackgroundWorker serialTask = null;
        private Thread _sendingComplete;
        /// <summary>
        /// Watchdog thread started by StartFirmwareValidationTout.
        /// </summary>
        private Thread _fwValidationMonitor;

        // firmware sending thread
        public Thread sendingFirm;
        /// <summary>
        /// Thread that sends PWDKEEPALIVE while admin mode is on; StartAdminModeThread creates it.
        /// </summary>
        public Thread adminModeMonitor;
        public string adminModeKey = "";

        //// Threads
        public bool _stopMonitor;

        /// <summary>
        /// StartKeepAlive starts a new keep-alive thread only when this field is null or its thread
        /// has finished.
        /// </summary>
        private Thread _keepAliveMonitor;
        
        //// Communications
        private static UdpClient udpListener;
        /// <summary>
        /// The socket, serial port and discovery client are static, so every instance talks over
        /// the same link, and a connect on one instance replaces the link of another.
        /// </summary>
        private static TcpClient tcpClient;
        private static SerialPort serialListener;
		
		/// <summary>
		/// Holds the password-based login exchange for the current TCP connection. ConnectIPTCP
		/// creates it and sends its LOGIN0 value; ReceiveCallbackTCP passes it the LOGIN1 reply and
		/// sends back LOGIN2.
		/// </summary>
		private IboxLogin loginObj;

        //telnet handling properties
        private static NetworkStream telnetstream = null;
        /// <summary>
        /// The reader and the writer wrap the same static network stream set by ConnectStreams. The
        /// polling worker and XModem use the reader, and SendString uses the writer.
        /// </summary>
        private static StreamReader telnetreader = null;
        private static StreamWriter telnetwriter = null;

        //// Events
        // event for a new communication packet
        public event EventHandler NewCommMessage;
        // event to write to consola tab
        public event EventHandler ShowConsole;
        // event transferring configuration and project data
        public event EventHandler UpdateXBLTransferProgressBar;
        // event transferring data
        public event EventHandler UpdateReceptionProgressBar;
        // event transferring firmware data
        public event EventHandler UpdateFirmTransferProgressBar;
        // event connection stablished
        public event EventHandler ConnectionStablished;
        // event connection refused
        public event EventHandler ConnectionRefused;
        // event connection lost
        public event EventHandler ConnectionLoss;
        // event for firmware update OK
        public event EventHandler FirmwareUpdateOK;
        // event for firmware update NOT OK
        public event EventHandler FirmwareUpdateNOK;
        // event new project received
        public event EventHandler NewProjectReceived;
        // event for send keepAlive to app
        public event EventHandler SendSponsStatus;

        /* 
         * When serial (USB) connection isn't already done, serialBuffer property
         * will be filled after add new characters received from ReceiveCallbackSerial method
         * and it'll be cleared when serial (USB) connection has been done successfully.
        */
        public string serialBuffer;

        public bool MustAbort { get; set; }

        /// <summary>
        /// False while any transfer is running, a ready-to-transfer handshake is pending, or a
        /// restart is flagged; otherwise true.
        /// </summary>
        public bool AllowSend
        {
            get
            {
                if (_isSendingData || _isSendingFirmware || _isReceivingData || _isReadyToReceiveData || _isReadyToSendData || _isRestarting)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Connected can be set from outside. The monitors and the keep-alive loop read
        /// _isConnected on every pass, so clearing it ends them quietly.
        /// </summary>
        public bool Connected
        {
            get { return _isConnected; }
            set { _isConnected = value; }
        }

        public bool IsConnecting
        {
            get { return _isConnecting; }
            set { _isConnecting = value; }
        }

        public bool IsWaitingInfo
        {
            get { return _isWaitingInfo; }
            set { _isWaitingInfo = value; }
        }

        public bool IsSendingFirmware
        {
            get { return _isSendingFirmware; }
            set { _isSendingFirmware = value; }
        }

        public bool IsWaitingAppInfo
        {
            get { return _isWaitingAppInfo; }
            set { _isWaitingAppInfo = value; }
        }

        public bool Discovering
        {
            get { return _isDiscovering; }
            set { _isDiscovering = value; }
        }

        public bool SendingData
        {
            get { return _isSendingData; }
            set { _isSendingData = value; }
        }

        public bool IsReceivingData
        {
            get { return _isReceivingData; }
            set { _isReceivingData = value; }
        }

        /// <summary>
        /// Selects the transport used by SendString, SendDataToDevice and ReceiveDataFromDevice: IP
        /// uses the telnet stream, USB uses the serial port.
        /// </summary>
        public ConnMode ConnectionMode
        {
            get { return _connectionMode; }
            set { _connectionMode = value; }
        }

        public bool Restarting
        {
            get { return _isRestarting; }
            set { _isRestarting = value; }
        }

        public bool AdminMode
        {
            get { return _isAdminMode; }
            set { _isAdminMode = value; }
        }

        public bool BLMode
        {
            get { return _isBLMode; }
            set { _isBLMode = value; }
        }

        public bool ReadyToReceiveData
        {
            get { return _isReadyToReceiveData; }
            set { _isReadyToReceiveData = value; }
        }

        public bool ReadyToSendData
        {
            get { return _isReadyToSendData; }
            set { _isReadyToSendData = value; }
        }

        public Internal_Protocol InternalProtocol
        {
            set { _internalProtocol = value; }
        }

        public External_Protocol ExternalProtocol
        {
            set { _externalProtocol = value; }
        }
        #endregion

        public SelroTor()
        {
            // The protocols start as NOT_DEFINED until a caller sets them through the property
            // setters.
            _internalProtocol = Internal_Protocol.NOT_DEFINED;
            _externalProtocol = External_Protocol.NOT_DEFINED;
            // The mode defaults to IP, so SendString writes to the network stream until a serial
            // connect or probe switches it to USB.
            _connectionMode = ConnMode.IP;
        }

        #region Connection and disconnection methods
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the shared UDP discovery client is closed here; Disconnect releases the TCP and
        /// serial links.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (udpListener != null)
            {
                udpListener.Close();
            }
        }

        /// <summary>
        /// Wraps one network stream in a reader and a writer, so each write is sent at once.
        /// ConnectIPTCP calls it with each new client's stream, replacing the static streams that
        /// SendString and the reader worker use.
        /// </summary>
        public static void ConnectStreams(NetworkStream netStream)
        {
            telnetstream = netStream;
            telnetreader = new StreamReader(telnetstream);
            telnetwriter = new StreamWriter(telnetstream);
            //set autoflush for writer
            telnetwriter.AutoFlush = true;
        }
        /// <summary>
        /// This method is used to connect to the remote equipment using TCP data communication. 
        /// The equipment has to be configured to be accessible from outside the network so it would 
        /// respond to the connection.
        /// </summary>
        /// <param name="ip">IP target.</param>
        /// <param name="port">IP target port.</param>
        /// <param name="pwd">Target login password.</param>
        /// <returns>Return an error code indicates the result of the function execution.</returns>
        public ConnectionError ConnectIPTCP(string ip, int port, string pwd)
        {
            // Only the socket connect completes inside this method. It returns OK once LOGIN0 is
            // sent, and the session becomes connected later, when ReceiveCallbackTCP sees the
            // device's OK.
            _isConnecting = true;
            _connectionMode = ConnMode.IP;
            addressIP = ip;
            _portIP = port;

            // An earlier link's reader worker is stopped and its reader closed, so the new worker
            // waits for the new stream instead of reading it beside the old one.
            if (tcpClient != null)
            {
                tcpClient.Close();
                tcpClient = null;
            }
            if (telnetreader != null)
            {
                telnetreader.Close();
            }
            if (serialTask != null)
            {
                serialTask.CancelAsync();
            }

            Exception exce = null;

            try 
            {
                // The reader worker starts before the socket exists. Until ConnectStreams sets the
                // reader, canUseTelnetReader is false and the worker only sleeps in one-second
                // steps.
                serialTask = new BackgroundWorker();
                serialTask.DoWork += new DoWorkEventHandler(serialTask_DoWork);
                serialTask.WorkerSupportsCancellation = true;
                serialTask.WorkerReportsProgress = true;
                serialTask.RunWorkerAsync();
                       
                tcpClient = new TcpClient();

                // Asynchronous
                IAsyncResult result = tcpClient.BeginConnect(addressIP, _portIP, null, null);
                // Waits at most 2 s for the connect. If the device neither accepts nor refuses in
                // that time, the method returns NO_RESPONSE after Disconnect, which also cancels
                // the worker started above.
                bool success = result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2));
                if (!success)
                {
                    JalvirixLog.WriteWarning("No JalvirixBox device found", ActionType.Communication);
                    Disconnect();
                    return ConnectionError.NO_RESPONSE;
                }
                // EndConnect throws if the connect failed, for example when it was refused; the
                // catch below logs this and returns UNKNOWN after calling Disconnect.
                tcpClient.EndConnect(result);

                // NoDelay sends the short command lines without Nagle buffering, and DontFragment
                // sets the IP don't-fragment flag on the socket.
                tcpClient.NoDelay = true;
                tcpClient.Client.DontFragment = true;

                ConnectStreams(tcpClient.GetStream());
                loginObj = new IboxLogin(pwd);
                // _connectionMode is already IP, so this line goes through the telnet writer
                // created just above.
                SendString("LOGIN0=admin;" + loginObj.getLOGIN0());
            }
            catch (Exception e)
            {
                exce = e;
            }

            if (exce != null)
            {
                // The Source is filled in only when the exception has none, so the log names this
                // method without overwriting an existing origin.
                if (string.IsNullOrEmpty(exce.Source))
                {
                    exce.Source = $"{nameof(SelroTor)}.{nameof(ConnectIPTCP)}";
                }
                JalvirixLog.WriteError("Connecting TCP", exce);
                Disconnect();
                return ConnectionError.UNKNOWN;
            }

            return ConnectionError.OK;
        }

        /// <summary>
        /// Connect/Start the listener port for serial connection.
        /// </summary>
        /// <param name="serialListenerPort">The com port to open.</param>
        /// <returns>Return an error code which indicates the execution result.</returns>
        public ConnectionError ConnectSerial(string serialListenerPort)
        {
            // Clearing the buffer keeps text left over from an earlier probe or link from matching
            // the INFO:END and firmware markers checked in ReceiveCallbackSerial.
            serialBuffer = "";
            _connectionMode = ConnMode.USB;
            _isConnecting = true;
            portSerial = serialListenerPort;

            bool portExisting = false;
            Exception exce = null;

            try
            {
                // Comprobamos que el puerto indicado por el usuario existe.
                string[] portNames = DiscoverSerialPorts();
                // The name is checked against the system's port list, so a missing port returns
                // UNKNOWN and clears _isConnecting instead of throwing from Open.
                foreach (string port in portNames)
                {
                    if (port == portSerial)
                    {
                        portExisting = true;
                    }
                }

                if (portExisting)
                {
                    // 115200 baud, 8 data bits, no parity and one stop bit; GetComPortInformation
                    // uses the same settings.
                    serialListener = new SerialPort(portSerial)
                    {
                        BaudRate = 115200,
                        Parity = Parity.None,
                        StopBits = StopBits.One,
                        DataBits = 8,
                    };
                    serialListener.Open();

                    serialListener.NewLine = "\r\n";
                    // A ReadTimeout of -1 means reads never time out. DataReceived delivers
                    // incoming text to ReceiveCallbackSerial on a port event thread.
                    serialListener.ReadTimeout = -1;
                    serialListener.DataReceived += ReceiveCallbackSerial;


                    // After a 100 ms pause, INFO? starts the handshake. The method returns OK
                    // without waiting, and ReceiveCallbackSerial marks the link connected when
                    // INFO:END arrives.
                    Thread.Sleep(100);
                    SendString("INFO?", true);
                }
                else
                {
                    _isConnecting = false;
                    return ConnectionError.UNKNOWN;
                }

            }
            catch (System.UnauthorizedAccessException)
            {
                // An access-denied open returns UNAUTOHORIZED and is not logged.
                return ConnectionError.UNAUTOHORIZED;
            }
            catch (Exception e)
            {
                exce = e;
            }

            if (exce != null)
            {
                if (string.IsNullOrEmpty(exce.Source))
                {
                    exce.Source = $"{nameof(SelroTor)}.{nameof(ConnectSerial)}";
                }
                JalvirixLog.WriteError("Connecting Serial", exce);
                return ConnectionError.UNKNOWN;
            }

            return ConnectionError.OK;
        }

        /// <summary>
        /// Close the connection and dispose all elements.
        /// </summary>
        public void Disconnect()
        {
            Exception exce = null;
            // An exception ends the remaining teardown steps and is logged; it is never thrown to
            // the caller.
            if (_isConnected)
            {
                _isConnected = false;
                _isBLMode = false;
            }
            _isConnecting = false;
            // _stopMonitor ends the TCP and serial monitor loops at their next check. Because
            // DisableFlags below clears _isConnected, those monitors then exit without raising
            // ConnectionLoss.
            _stopMonitor = true;

            try
            {
                DisableFlags();

                // Buffers are discarded only while the port is open, because SerialPort throws
                // when it is asked to discard on a closed port.
                if (_connectionMode == ConnMode.USB && serialListener != null)
                {
                    if (serialListener.IsOpen)
                    {
                        serialListener.DiscardOutBuffer();
                        serialListener.DiscardInBuffer();
                    }
					
					serialListener.Dispose();
                }

                // Parar hilo del keepalive
                stopKeepAlive = true;
                if (_keepAliveMonitor != null)
                {
                    if (_keepAliveMonitor.ThreadState == ThreadState.Running)
                    {
                        _keepAliveMonitor = null;
                    }
                }

                if (tcpClient != null)
                {
                    tcpClient.Close();
                }

                // Close telnet streams
                if (telnetreader != null)
                {
                    telnetreader.Close();
                    telnetreader.Dispose();
                }
                if (telnetwriter != null)
                {
                    telnetwriter.Close();
                    telnetwriter.Dispose();
                }
                if (telnetstream != null)
                {
                    telnetstream.Close();
                    telnetstream.Dispose();
                }

                // The worker is asked to cancel, given one 10 ms pause if it is still busy, then
                // disposed. Its loop sees CancellationPending on its next pass.
                if (serialTask != null)
                {
                    serialTask.CancelAsync();
                    if (serialTask.IsBusy)
                    {
                        Thread.Sleep(10);
                    }
                    serialTask.Dispose();
                }

            }
            catch (Exception e)
            {
                exce = e;
            }

            if (exce != null)
            {
                if (string.IsNullOrEmpty(exce.Source))
                {
                    exce.Source = $"{nameof(SelroTor)}.{nameof(Disconnect)}";
                }
                JalvirixLog.WriteError("Disconnecting", exce);
            }
            
        }

        /// <summary>
        /// Resets every status flag except _isDiscovering and the two ready-to-transfer flags,
        /// which keep their values across a disconnect. Clearing _isAdminMode also makes
        /// MonitorAdminMode leave after its current sleep.
        /// </summary>
        private void DisableFlags()
        {
            _isConnected = _isConnecting = _isWaitingInfo = _isWaitingAppInfo = _isSendingData
                = _isReceivingData = _isTelnetReading = _isSendingFirmware = _isRestarting =
                    _isAdminMode = _isBLMode = false;
        }
        #endregion


        /// <summary>
        /// Gets the current firmware version running in the serial device connected to the specified
        /// comport.
        /// </summary>
        /// <param name="comPort">Port which has been specified by user to connect by serial</param>
		/// <returns>True if success, false if exception.</returns>
		public bool GetComPortInformation(string comPort)
        {
            // This is a probe only: _isConnecting is not set here, so the INFO reply reaches
            // NewCommMessage line by line, and true only means that INFO? was written.
            bool OK = false;
            string message = "";
            serialBuffer = "";
            _connectionMode = ConnMode.USB;
            _isDiscovering = true;
            // The port of an earlier probe is closed before this one replaces it.
            if (serialListener != null)
            {
                serialListener.Dispose();
            }
            // Any earlier probe port has just been disposed, so this new port becomes the static
            // serialListener used by SendString.
            serialListener = new SerialPort(comPort, 115200, Parity.None, 8, StopBits.One)
            {
                NewLine = "\r\n",
                ReadTimeout = -1,
            };
            serialListener.DataReceived += ReceiveCallbackSerial;

            Exception exce = null;
            try
            {
                serialListener.Open();
                SendString("INFO?", true);
                OK = true;
            }
            catch (System.UnauthorizedAccessException)
            {
                // An access-denied open is reported to the user as the port being in use, without
                // logging.
                message = string.Format(Resources.message_portCheckUsed, comPort);
            }
            catch (Exception e)
            {
                message = Resources.message_unableConnectUnknown + " -1";
                exce = e;
            }

            if (exce != null)
            {
                if (string.IsNullOrEmpty(exce.Source))
                {
                    exce.Source = $"{nameof(SelroTor)}.{nameof(GetComPortInformation)}";
                }
                JalvirixLog.WriteError("Retrieving serial info", exce);
            }

            // A message box is shown only when a form is open to own it; on success, message stays
            // empty.
            if (!string.IsNullOrEmpty(message) && Application.OpenForms.Count > 0)
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], message, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

			return OK;
        }
		
        /// <summary>
        /// Sends INFO? as a UDP broadcast for every IPv4 address of every interface, then to
        /// 255.255.255.255. Replies reach ReceiveCallbackUDP only while _isDiscovering is true,
        /// which a caller sets through Discovering. Returns false only when setup or the final send
        /// fails.
        /// </summary>
        public bool Discover(string port)
        {
            bool OK = false;
            Exception exce = null;
            try
            {
                if (udpListener != null)
                {
                    udpListener.Close();
                }
                System.Threading.Thread.Sleep(10);
                // Port 0 binds to any free local port; the replies come back to that port, where
                // the receive started below listens.
                udpListener = new UdpClient(0);
                udpListener.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, false);
                // Receiving is armed before any query is sent, so an early reply is not missed;
                // ReceiveCallbackUDP re-arms it after each datagram.
                udpListener.BeginReceive(new AsyncCallback(ReceiveCallbackUDP), null);

                // Broadcast por todas las interfaces activas
                Exception exceFromMulticast = null;
                foreach (System.Net.NetworkInformation.NetworkInterface ninet in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    #region Multicast sending process
                    try
                    {
                        foreach (System.Net.NetworkInformation.UnicastIPAddressInformation i in ninet.GetIPProperties().UnicastAddresses)
                        {
                            if (i.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                // Formula for broadcast IP: (IP) | (NOT subnetmask)
                                IPAddress ip = i.Address;
                                IPAddress subnetMask = i.IPv4Mask;
                                byte[] subnettedBytes = new byte[4];
                                byte[] addressBytes = new byte[4];
                                for (int j = 0; j < 4; j++)
                                {
                                    subnettedBytes[j] = (byte)(~(subnetMask.GetAddressBytes().ElementAt(j)));
                                    addressBytes[j] = (byte)((ip.GetAddressBytes().ElementAt(j)) | (subnettedBytes[j]));
                                }
                                IPAddress broadcast = new IPAddress(addressBytes);

                                // Envía consulta
                                IPEndPoint iep = new IPEndPoint(broadcast, 23);
                                byte[] data = Encoding.UTF8.GetBytes("INFO?");
                                // Each IPv4 address gets its own subnet broadcast to UDP port 23.
                                // An error on one interface is logged, and the loop goes on to the
                                // next interface.
                                udpListener.Send(data, data.Length, iep);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        exceFromMulticast = e;
                    }
                    if (exceFromMulticast != null)
                    {
                        if (string.IsNullOrEmpty(exceFromMulticast.Source))
                        {
                            exceFromMulticast.Source = $"{nameof(SelroTor)}.{nameof(Discover)}";
                        }
                        JalvirixLog.WriteError($"Discovering on IP {ninet?.Description}", exceFromMulticast);
                    }
                    #endregion
                }

                byte[] data2 = Encoding.UTF8.GetBytes("INFO?");
                // Hacia todas las IPs al puerto UDP 23
                udpListener.Send(data2, data2.Length, "255.255.255.255", 23);
                OK = true;

            }
            catch (Exception e)
            {
                exce = e;
            }

            if (exce != null)
            {
                if (string.IsNullOrEmpty(exce.Source))
                {
                    exce.Source = $"{nameof(SelroTor)}.{nameof(Discover)}";
                }
                JalvirixLog.WriteError("Discovering UDP", exce);
                if (udpListener != null)
                {
                    udpListener.Close();
                }
            }

            return OK;
        }

        /// <summary>
        /// This method is used to stop receiving any more UDP messages.
        /// </summary>
        public void StopDiscover()
        {
            // Clearing the flag makes any pending ReceiveCallbackUDP return without handling or
            // re-arming; closing the client ends the pending receive.
            _isDiscovering = false;
            if (udpListener != null)
            {
                udpListener.Close();
            }
        }
        /// <summary>
        /// Readed all ports (COM) of current computer and return all values in string array
        /// </summary>
        /// <returns>Names of the serial ports.</returns>
        public string[] DiscoverSerialPorts()
        {
            // Returns the names the system reports, or an empty array when there is no COM port.
            return SerialPort.GetPortNames();
        }

        #region Sending data methods
        /// <summary>
        /// Send a string as data through the communication. It can be connected through TCP or Serial communication.
        /// </summary>
        /// <param name="data">String to send.</param>
        public void SendString(string data, bool showConsole = false)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            EventHandler handler = ShowConsole;

            // ShowConsole receives the raw command text as its sender, before the text is written.
            // It is raised only when showConsole is true and someone has subscribed.
            if (showConsole && ShowConsole != null)
            {
                handler(data, new EventArgs());
            }

            // A write to a stream or port that has already been disposed is ignored without
            // further action. Any other write error is logged and tears the link down through
            // Disconnect.
            try
            {
                
                // The mode, not which object exists, decides the route. In IP mode a missing
                // writer throws, and the general catch then logs and disconnects.
                if (_connectionMode == ConnMode.IP)
                {
                    if (telnetwriter.BaseStream != null)
                    {
                        // WriteLine adds the writer's own NewLine after DOS_NEWLINE, so TCP lines
                        // carry both endings.
                        telnetwriter.WriteLine(data + Common.Common.DOS_NEWLINE);
                        telnetwriter.Flush();
                    }
                    else
                    {
                        // Connection lost
                        Disconnect();
                    }
                }
                else if (serialListener != null)
                {
                    // Serial writes append only DOS_NEWLINE.
                    serialListener.Write(data + Common.Common.DOS_NEWLINE );
                }
            }
            catch (ObjectDisposedException)
            {

            }
            catch(Exception ex)
            {
                JalvirixLog.WriteError(ex);
                Disconnect();
            }
        }
        #endregion

        
        #region Comunication files methods
        /// <summary>
        /// Sends a zipped project file to the device.
        /// </summary>
        /// <param name="zipBytes">Zip file compressed in bytes.</param>
        /// <param name="fileName">Project file name</param>
        /// <param name="comments">Optional comments.</param>
        internal void SendProjectFile(byte[] zipBytes, string fileName, string comments)
        {
            // Runs on a new highest-priority thread so the caller returns at once; progress and
            // the result arrive through events.
            Thread sendingProj = new Thread(delegate () { SendPROJ(zipBytes, fileName, comments); });
            sendingProj.Priority = ThreadPriority.Highest;
            sendingProj.Start();
        }

        /// <summary>
        /// Sends a project file to the device.
        /// </summary>
        /// <param name="bytes">Project file bytes.</param>
        /// <param name="fileName">Project file name</param>
        /// <param name="comments">Optional comments.</param>
        /// <param name="zipLength"></param>
        internal void SendCompleteFile(byte[] bytes, string fileName, string comments, int zipLength)
        {
            // The thread is kept in _sendingComplete so that ForceStopTransfering can find it
            // while _isSendingData is true.
            _sendingComplete = new Thread(delegate () { SendComplete(bytes, fileName, comments, zipLength); });
            _sendingComplete.Start();
        }

        /// <summary>
        /// Sends a file (firmware) to the device.
        /// </summary>
        /// <param name="fileBytes">Firmware file in bytes.</param>
        internal void SendFirmwareFile(byte[] fileBytes)
        {
            if (sendingFirm != null)
            {
                if (sendingFirm.IsAlive)
                {
                    sendingFirm.Abort();
                }
            }

            // Nothing is sent when not connected, and no event is raised in that case.
            if (!_isConnected)
            {
                return;
            }

            isReadyToSendFirmware = false;
            // Example: a 20480-byte image sends SENDFW,20480 and shows it on the console tab; a
            // FWFILE:READY reply from the device releases the wait below.
            SendString("SENDFW," + fileBytes.Length, true);

            System.Threading.Thread.Sleep(10);
            int millisecondsWaiting = 0;

            Application.DoEvents(); // -- NO BORRAR

            // ReceiveCallbackSerial or ReceiveCallbackTCP sets the ready flag on another thread.
            // Each pass sleeps 10 ms and counts one, so the 15000 limit allows 1500 passes, while
            // DoEvents keeps the caller's message loop running.
            while (!isReadyToSendFirmware && millisecondsWaiting * 10 < MILISECONDS_TOUT_SENDFW)
            {
                System.Threading.Thread.Sleep(10);
                System.Windows.Forms.Application.DoEvents(); // When this method is called, MainPanel is not visible and labels, buttons and others aren't update - NO BORRAR
                millisecondsWaiting++;
            }
            if (!isReadyToSendFirmware)
            {
                // Application.OpenForms[0] owns the message box, so at least one form must be open
                // here.
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableSendFirmware, "", MessageBoxButtons.OK, MessageBoxIcon.Information);

                #region Problem sending message
				JalvirixLog.WriteError("Unable to send FW", new Exception("FWFILE: READY not received") { Source = $"{nameof(SelroTor)}.{nameof(SendFirmwareFile)}" });
                #endregion

                if (FirmwareUpdateNOK != null)
                {
                    FirmwareUpdateNOK("", new EventArgs());
                }
                return;
            }
            // The transfer runs on a named, lowest-priority thread; SendFirmware sets
            // _isSendingFirmware before handing the bytes to XModem.
            sendingFirm = new Thread(delegate () { SendFirmware(fileBytes); });
            sendingFirm.Name = nameof(SelroTor) + "." + nameof(sendingFirm);
            sendingFirm.Priority = ThreadPriority.Lowest;
            sendingFirm.Start();
        }

        /// <summary>
        /// If we receive the update firmware OK message and for some reason we don't close the transferring
        /// or we don't receive the update firmware NOT OK message we must close the transferring an enable the interface
        /// </summary>
        internal void StartFirmwareValidationTout()
        {
            // Starts a watchdog that raises FirmwareUpdateNOK if _isSendingFirmware is still set
            // about 25 s later; a callback that clears the flag first ends the wait early.
            _fwValidationMonitor = new Thread(FirmwareValidationThread);
            _fwValidationMonitor.Start();
        }
        /// <summary>
        /// Thread that checks if the transfering is complete when sending firmware file.
        /// </summary>
        private void FirmwareValidationThread()
        {
            int miliseconds = 0;
            // The loop checks every 100 ms and stops after 250 checks, or as soon as an OK, KO or
            // ERR reply, or a successful IP transmit, clears the flag.
            while (_isSendingFirmware && miliseconds * 100 < MILISECONDS_TOUT_FWOK)
            {
                miliseconds++;
                System.Threading.Thread.Sleep(100);
            }
            if (_isSendingFirmware)
            {
                // Clearing the flag makes any later OK or KO reply be ignored, because the receive
                // callbacks act on those replies only while the flag is set.
                _isSendingFirmware = false;
                EventHandler handler = FirmwareUpdateNOK;
                handler("", new EventArgs());
            }
        }
        #endregion

        #region Receive Callbacks
        /// <summary>
        /// Method to handle the broadcast responses for the UDP discovery
        /// </summary>
        /// <param name="res">Asychronous response from udp protocol.</param>
        public void ReceiveCallbackUDP(IAsyncResult res)
        {
            // Returning here also ends the receive chain, since BeginReceive is not called again;
            // discovery starts again only through Discover.
            if (udpListener == null || !_isDiscovering || NewCommMessage == null)
            {
                return; // Stopped process
            }

            #region ReceiveCallbackUDP variables
            EventArgs e = new EventArgs();
            EventHandler handler = null;
            if (NewCommMessage != null)
            {
                handler = NewCommMessage;
            }
            byte[] buffer = null;
            string receivedStr = "";
            bool exceptionOccured = false;
            IPEndPoint temp = null;
            #endregion

            // Begin receiving
            try
            {
                // The endpoint is only a starting value; EndReceive replaces it with the sender's
                // address.
                temp = new IPEndPoint(IPAddress.Any, 8000);
                if (udpListener.Client != null)
                {
                    buffer = udpListener.EndReceive(res, ref temp);
                    receivedStr = Encoding.UTF8.GetString(buffer);
                }
            } // end try
            catch (Exception ex)
            {
                JalvirixLog.WriteError("ReceiveCallbackUDP catch: " + ex.StackTrace);

                exceptionOccured = true;
            }

            if (!exceptionOccured && !string.IsNullOrEmpty(receivedStr))
            {
                // A reply that starts with JalvirixBox during connecting marks the link connected
                // without a login exchange.
                if (receivedStr.StartsWith("JalvirixBox") && _isConnecting)
                {
                    _stopMonitor = false;
                    _isConnected = true;
                    _isConnecting = false;
                }
                try
                {
                    // A datagram equal to INFO? is not passed on; every other reply goes to
                    // NewCommMessage with its text as sender.
                    if (receivedStr != "INFO?")
                    {
                        handler(receivedStr,  e);
                    }
                    // Re-arming after each datagram keeps the listener receiving one reply at a
                    // time until discovery stops or an error occurs.
                    udpListener.BeginReceive(new AsyncCallback(ReceiveCallbackUDP), new object());

                }
                catch (Exception ex)
                {
                    JalvirixLog.WriteError("ReceiveCallbackUDP catch: " + ex.StackTrace);

                    exceptionOccured = true;
                }
            }

            // If exception did occur, close the port
            if (exceptionOccured)
            {
                // After any error the listener is closed and the static field is cleared, so later
                // callbacks stop at the null check.
                System.Threading.Thread.Sleep(100);
                closeListener();
            }
        }

        private static void closeListener()
        {
            if (udpListener != null)
            {
                udpListener.Close();
                udpListener = null;
            }
        }

        /// <summary>
        /// Method for serial ports to read input data into a string
        /// </summary>
        public void ReceiveCallbackSerial(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // As assigned here, handlerUpdateXBLTransferProgressBar holds FirmwareUpdateOK and
                // handlerUpdateEthTransferProgressBar holds FirmwareUpdateNOK.
                EventHandler handler = ConnectionStablished;
                EventHandler handlerUpdateXBLTransferProgressBar = FirmwareUpdateOK;
                EventHandler handlerUpdateEthTransferProgressBar = FirmwareUpdateNOK;

                SerialPort sp = (SerialPort)sender;
                if (!sp.IsOpen)
                {
                    return;
                }

                // ReadExisting returns whatever text has arrived, which may be part of a line or
                // several lines, so the text is appended and the markers below are searched in the
                // whole buffer.
                string message = sp.ReadExisting();
                serialBuffer += message.ToString();

                // An FWFILE:START anywhere in the buffer discards everything buffered, including
                // other lines that arrived with it, and ends handling for this event.
                if (serialBuffer.Contains("FWFILE:START"))
                {
                    serialBuffer = "";
                    return;
                }

                // The marker checks run on the accumulated buffer before it is split into lines,
                // so a marker split across two reads is still found once both halves have arrived.
                if (serialBuffer.Contains("FWFILE:READY"))
                {
                    isReadyToSendFirmware = true;
                }

                // Firmware result markers count only while _isSendingFirmware is set, and each
                // result clears it, so this method raises at most one of FirmwareUpdateOK and
                // FirmwareUpdateNOK per transfer.
                if (_isSendingFirmware && (serialBuffer.Contains("FWUPDATE:OK") || serialBuffer.Contains("FWFILE:OK") || serialBuffer.Contains("FWUPGRADE:OK")))
                {
                    handlerUpdateXBLTransferProgressBar("", e);
                    _isSendingFirmware = false;
                }

                if (_isSendingFirmware && (serialBuffer.Contains("FWFILE:KO") || serialBuffer.Contains("FWUPDATE:KO") || serialBuffer.Contains("FWUPGRADE:KO")))
                {
                    handlerUpdateEthTransferProgressBar("", e);
                    _isSendingFirmware = false;
                }

                // ERR is logged together with the whole buffer and then reported the same way as
                // KO.
                if (_isSendingFirmware && (serialBuffer.Contains("FWUPDATE:ERR") || serialBuffer.Contains("FWUPGRADE:ERR")))
                {
                    #region Message error sending firmware
                    JalvirixLog.WriteError("Firmware sent FAILED", new Exception("serial buffer: " + serialBuffer) { Source = $"{nameof(SelroTor)}.{nameof(ReceiveCallbackSerial)}" });
                    #endregion

                    handlerUpdateEthTransferProgressBar("", e);
                    _isSendingFirmware = false;
                }

                // This check runs before the INFO:END check, so INFO:STATUS:BL is still recorded
                // when both arrive in the same read.
                if (serialBuffer.Contains("INFO:STATUS:BL") && _isConnecting)
                {
                    _isBLMode = true;
                }

                // INFO:END completes the serial handshake: ConnectionStablished receives the whole
                // buffer as sender, and the serial monitor and the keep-alive thread start.
                if (serialBuffer.Contains("INFO:END") && _isConnecting)
                {
                    _stopMonitor = false;
                    _isConnected = true;
                    _isConnecting = false;

                    if (handler != null)
                    {
                        handler(serialBuffer, e);
                    }
                    // && binds tighter than ||, so a new monitor starts when none exists or when
                    // the existing one is in neither the Background nor the WaitSleepJoin state,
                    // for example after it has stopped.
                    if (_serialMonitor == null || _serialMonitor.ThreadState != ThreadState.Background && _serialMonitor.ThreadState != ThreadState.WaitSleepJoin)
                    {
                        _serialMonitor = new Thread(MonitorSerialClient);
                        _serialMonitor.Start();
                    }
                    StartKeepAlive();
                }

                // Complete lines go to HandleReceivedBytes on the thread pool, so NewCommMessage
                // subscribers run off the port thread, and queued items may run in any order.
                if (serialBuffer.EndsWith(Common.Common.DOS_NEWLINE))
                {
                    ThreadPool.QueueUserWorkItem(HandleReceivedBytes, serialBuffer);
                    serialBuffer = "";
                }
                else if (serialBuffer.Contains(Common.Common.DOS_NEWLINE) && serialBuffer.Contains("READY"))
                {
                    // Example: X\nREADY\r\nY splits on '\n' into X, READY\r and Y; X and READY\r
                    // are queued separately and the buffer is cleared.
                    for (int i = 0; i < serialBuffer.Split('\n').Length - 1; i++)
                    {
                        ThreadPool.QueueUserWorkItem(HandleReceivedBytes, serialBuffer.Split('\n')[i]);
                    }
                    serialBuffer = "";
                }
                else if (serialBuffer.Contains(Common.Common.DOS_NEWLINE))
                {
                    // Everything up to the last terminator is queued as one item, and the rest is
                    // kept for the next read; for example, with a two-character terminator such as
                    // \r\n, A\r\nB\r\nC queues A\r\nB and keeps C.
                    int pos = serialBuffer.LastIndexOf(Common.Common.DOS_NEWLINE);
                    string tmpBuffer = serialBuffer.Substring(0, pos);
                    ThreadPool.QueueUserWorkItem(HandleReceivedBytes, tmpBuffer);
                    serialBuffer = serialBuffer.Substring(pos + 2, serialBuffer.Length - pos - 2);
                }


            }
            catch (Exception ex)
            {

                // Errors are logged together with the buffer contents and are not rethrown, since
                // this code runs on the serial port's event thread.
                JalvirixLog.WriteError("ReceiveCallbackSerial Buffer: " + serialBuffer);
                JalvirixLog.WriteError("ReceiveCallbackSerial Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Method to handle the broadcast responses for the TCP data
        /// </summary>
        public void ReceiveCallbackTCP(string message)
        {
            try
            {
                EventArgs e = new EventArgs();
                EventHandler handlerMessage = NewCommMessage;
                EventHandler handlerConnected = ConnectionStablished;
                EventHandler handlerRefused = ConnectionRefused;
                EventHandler handlerFwUpdateOk = FirmwareUpdateOK;
                EventHandler handlerFwUpdateNok = FirmwareUpdateNOK;

	            // The handshake checks form one else-if chain tested in order, so a message counts
	            // as at most one step. OK is a plain substring test, so any text containing OK
	            // during connecting completes the login.
	            if (message.Contains("Client disconnected") && _isConnecting)
	            {
                    _isWaitingInfo = false;
                    _stopMonitor = false;
                    _isConnected = true;
                    _isConnecting = false;

                    // Client disconnected during connecting ends the connecting phase, and the
                    // attempt is reported through ConnectionRefused.
                    handlerRefused(message,  e);
                }
                else if (message.Contains("LOGIN1") && _isConnecting)
                {
			        // Substring(7) drops the first seven characters, so LOGIN1=abc passes abc.
			        // When processLOGIN1 returns a negative value, no LOGIN2 is sent and the
			        // connect stays pending.
			        if(loginObj.processLOGIN1(message.Substring(7)) >= 0)
			        {
                        string login2message = loginObj.getLOGIN2();
                        SendString("LOGIN2=" + login2message);
                    }
                }
                else if (message.Contains("OK") && _isConnecting)
                {
                    // OK completes the TCP login: INFO? is requested, ConnectionStablished is
                    // raised, and a background TCP monitor and the keep-alive thread start.
                    _stopMonitor = false;
                    _isConnected = true;
                    _isConnecting = false;
                    SendString("INFO?", true);
                    handlerConnected(message, e);

                    _tcpMonitor = new Thread(MonitorTCPClient);
                    _tcpMonitor.IsBackground = true;
                    _tcpMonitor.Start();
                    StartKeepAlive();
                }

                // These checks sit outside the handshake chain, so they run for every message.
                if (message.Contains("FWFILE:READY"))
                {
                    isReadyToSendFirmware = true;
                }

                if (_isSendingFirmware)
                {
                    // The first OK or KO reply to arrive clears the flag, so the second block no
                    // longer matches and only one of the two events fires.
                    if (message.Contains("FWFILE:OK") || message.Contains("FWUPDATE:OK") || message.Contains("FWUPGRADE:OK"))
                    {
                        handlerFwUpdateOk("", e);
                        _isSendingFirmware = false;
                    }
                }

                if (_isSendingFirmware)
                {
                    if (message.Contains("FWFILE:KO") || message.Contains("FWUPDATE:KO") || message.Contains("FWUPGRADE:KO"))
                    {
                        handlerFwUpdateNok("", e);
                        _isSendingFirmware = false;
                    }
                }

	            // Every message except the exact text ISINFO? reaches NewCommMessage, handshake
	            // and firmware replies included.
	            if (message.Contains("State_ind") || message.Contains("Reset_ind"))
	            {
		            handlerMessage(message, e);
	            }
	            else if (message != "ISINFO?")
	            {
		            handlerMessage(message,  e);
	            }
            }
	        catch (Exception ex)
	        {
				JalvirixLog.WriteError("ReceiveCallbackTCP Exception: " + ex.Message);
	        }
        }
        #endregion

        /// <summary>
        /// Thread-pool entry point for one or more complete serial lines. NewCommMessage receives
        /// the text as sender; with no subscriber the call throws, and the catch logs it.
        /// </summary>
        private void HandleReceivedBytes(object bytes)
        {
            try
            {
                string str = (string)bytes;
                EventHandler handler = NewCommMessage;
                handler(bytes, new EventArgs());
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to handle received bytes. Message: " + ex.Message);
            }
        }
        #region Monitor connection methods
        /// <summary>
        /// Checks the TCP link every 8 s and skips the state check while a receive is pending or
        /// running. When the state is no longer Established the loop ends, and ConnectionLoss fires
        /// if the link is still flagged connected.
        /// </summary>
        private void MonitorTCPClient()
        {
            try
            {
                while (_stopMonitor != true)
                {
                    if (!_isReadyToReceiveData && !_isReceivingData)
                    {
                        if (tcpClient == null)
                        {
                            return;
                        }

                        if (tcpClient.GetState() != TcpState.Established &&
                            tcpClient.GetState() != TcpState.Established &&
                            tcpClient.GetState() != TcpState.Established)
                        {
                            break;
                        }
                    }

                    Thread.Sleep(MILISECONDS_TCP_PING);

                    // A cleared _isConnected ends the monitor without an event, so a Disconnect
                    // does not produce ConnectionLoss.
                    if (_isConnected != true)
                    {
                        return;
                    }
                }

                if (_isConnected)
                {
                    EventHandler handler = ConnectionLoss;
                    handler("", new EventArgs());
                }
            }
            catch (ThreadAbortException)
            {

            }
        }

        /// <summary>
        /// Polls the serial port every 8 s. When IsConnected reports false the loop ends, and
        /// ConnectionLoss fires only while _isConnected is still true; a null port returns quietly.
        /// </summary>
        private void MonitorSerialClient()
        {
            int count = 0;
            while (count < 1 && !_stopMonitor)
            {
                if (serialListener == null)
                {
                    return;
                }

                if (!serialListener.IsConnected() && !serialListener.IsConnected() &&
                    !serialListener.IsConnected())
                {
                    break;
                }

                Thread.Sleep(MILISECONDS_SERIAL_PING);
            }
            if (_isConnected)
            {
                // Connection lost
                EventHandler handler = ConnectionLoss;
                handler("", new EventArgs());
            }
        }

        /// <summary>
        /// Sends PWDKEEPALIVE every two minutes while admin mode is on. The flag is checked only
        /// before each sleep, so turning admin mode off can still be followed by one more
        /// PWDKEEPALIVE.
        /// </summary>
        private void MonitorAdminMode()
        {
            try
            {
                while (_isAdminMode)
                {
                    Thread.Sleep(MILISECONDS_KEEPALIVE_ADMIN);
                    SendString("PWDKEEPALIVE");
                }
                _isAdminMode = false;
            }
            catch (Exception ex)
            {

                JalvirixLog.WriteError("Unable to send the AdminMode KeepAlive command. Stopping KA Thread... Message: " + ex.Message);
            }
        }

        /// <summary>
        /// Raises SendSponsStatus with this thread's managed id about every 80 s, skipping the
        /// first pass so the first event comes one period after start. The wait is split into 100
        /// sleeps of 800 ms, so a stop or disconnect is noticed within 800 ms.
        /// </summary>
        private void MonitorKeepAlive()
        {
            try
            {
                bool first = true;
                while (_isConnected && stopKeepAlive == false)
                {
                    if (_isConnected && stopKeepAlive == false && first == false)
                    {
                        EventHandler handler = SendSponsStatus;
                        handler(Thread.CurrentThread.ManagedThreadId, new EventArgs());
                    }
                    first = false;
                    for (int i = 0; i < 100; i++)
                    {
                        if (stopKeepAlive == true || _isConnected == false)
                        {
                            break;
                        }
                        Thread.Sleep(800);
                    }

                    if (stopKeepAlive == true && _isConnected == false)
                    {
                        break;
                    }
                }
                // The monitor clears the stop request as it exits, leaving the flag false for the
                // next monitor.
                stopKeepAlive = false;
            }
            catch (Exception ex)
            {

                JalvirixLog.WriteError("Unable to send the keepAlive command. Stopping KeepAlive Thread... Message: " + ex.Message);
            }
        }
        #endregion

        #region XBL methods
        /// <summary>
        /// Sends a configuration file on a new thread through the shared send sequence, using the
        /// SENDCFG command.
        /// </summary>
        internal void SendXBLFile(byte[] fileBytes)
        {
            Thread sendingProject = new Thread(delegate () { SendXBL(fileBytes); });
            sendingProject.Start();
        }

        private void SendXBL(byte[] fileBytes)
        {
            if (!_isConnected)
            {
                return;
            }

            string toSend = "SENDCFG";

            // The command carries no name or length; success is reported as CFGFILE:OK through
            // NewCommMessage.
            StartSendProcess(toSend, fileBytes, "CFGFILE:OK");
        }
        #endregion


        #region SendPROJ / SendCMPLT Private Methods
        private void SendPROJ(byte[] zipBytes, string fileName, string comments)
        {
            if (!_isConnected)
            {
                return;
            }

            // The comma separates fields here, so the name and comments are URL encoded as in
            // SendComplete; a comma inside them would otherwise change how the fields divide.
            string toSend = "SENDPROJ," + WebUtility.UrlEncode(fileName) + "," + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "," + WebUtility.UrlEncode(comments) + "," + zipBytes.Length;
            // The command reads SENDPROJ, encoded name, time as dd/MM/yyyy HH:mm:ss, encoded
            // comments, zip length; the length is that of the bytes actually sent.
            StartSendProcess(toSend, zipBytes, "PROJFILE:OK");
        }

        private void SendComplete(byte[] bytes, string fileName, string comments, int zipLength)
        {
            // The limits of 31 and 127 characters apply both before and after URL encoding,
            // because encoding can grow the text: a space becomes +, and é becomes %C3%A9, six
            // characters for one.
            int maxFileLength = 31;
            int maxCommentLength = 127;

            if (!_isConnected)
            {
                return;
            }

            if (comments.Length > maxCommentLength)
            {
                comments = comments.Substring(0, maxCommentLength);
            }
            if (fileName.Length > maxFileLength)
            {
                fileName = fileName.Substring(0, maxFileLength);
            }

            // TruncateString applies the same limit again to the encoded text.
            string encodedFilename = JalvirixUtils.TruncateString(WebUtility.UrlEncode(fileName), maxFileLength);
            string encodedComments = JalvirixUtils.TruncateString(WebUtility.UrlEncode(comments), maxCommentLength);

            // zipLength is sent as the size field, while bytes is what XModem transmits, so the
            // two values can differ.
            string toSend = "SENDCMPLT," + encodedFilename + "," + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "," + encodedComments + "," + zipLength;
            StartSendProcess(toSend, bytes, "CMPLTFILE:OK");
        }
        /// <summary>
        /// Shared send sequence: write the command, wait for ReadyToSendData, then send the bytes
        /// by XModem, reporting progress through UpdateXBLTransferProgressBar.
        /// </summary>
        private void StartSendProcess(string fileString, byte[] bytes, string okMessage)
        {
            SendString(fileString, true);

            int secondsWaiting = 0;
            // The counter counts 200 ms sleeps, so the wait lasts 10 passes, about 2 s; only a
            // caller can set the flag true, through ReadyToSendData.
            while (!_isReadyToSendData && secondsWaiting < 10)
            {
                secondsWaiting++;
                System.Threading.Thread.Sleep(200);
            }
            if (!_isReadyToSendData)
            {
                // Without the ready flag, the send is abandoned and reported through
                // ConnectionLoss with the error text as sender; this method does not disconnect.
                _isSendingData = false;
                EventHandler handler = ConnectionLoss;
                handler("Error transferring file. Please, reconnect with the device.", new EventArgs());
                
                return;
            }

            // _isSendingData is set before the transfer, so checkPreReceiving returns false and
            // the reader worker leaves alone the stream that XModem will use.
            _isSendingData = true;
            _isReadyToSendData = false;

            int res = SendDataToDevice(bytes, UpdateXBLTransferProgressBar);
            // A return of -5 from the transfer is reported as success by sending okMessage through
            // NewCommMessage. Any other negative value goes to ConnectionLoss with the code
            // appended, and non-negative values raise nothing here.
            if (res == -5)
            {
                EventHandler handlerSendFile = NewCommMessage;
                handlerSendFile(okMessage,  new EventArgs());
            }
            else if (res < 0)
            {
                _isSendingData = false;
                EventHandler handler = ConnectionLoss;
                handler("Error transferring file. Device will be restarted. Please, reconnect with the device. " + res, new EventArgs());
            }
        }
        #endregion

        /// <summary>
        /// Sends the firmware file to the device.
        /// </summary>
        /// <param name="fileBytes">Firmware compressed file in bytes.</param>
        private void SendFirmware(byte[] fileBytes)
        {
            // The flag is set first so the reader worker stays off the stream and the receive
            // callbacks accept the firmware result replies.
            _isSendingFirmware = true;

            int res = SendDataToDevice(fileBytes, UpdateFirmTransferProgressBar);

            // Only -2 produces a message box here; other outcomes arrive through the firmware
            // events.
            if (res == -2)
            {
                MessageBox.Show("Error transferring file. XMODEM ERROR = " + res);
            }
        }

        /// <summary>
        /// Call this method to send binary data to a device using the PC as a client where it sends 
        /// data to then a modem (XModem Class).
        /// </summary>
        /// <param name="bytesToSend">Bytes to send via TCP (using XModem).</param>
        /// <param name="UpdateProgressBar">Event to update progress bar.</param>
        /// <returns>-1 if failed, number bytes sent if ok.</returns>
        private int SendDataToDevice(byte[] bytesToSend, EventHandler UpdateProgressBar)
        {
            XModem.XModem xmodem = null;
            int ret = 0;
            JalvirixException exce = null;

            // Construct the modem, defining the methods used for sending and receiving bytes
            try
            {
                // USB mode builds XModem over the serial port, and IP mode builds it over the
                // network stream, reader and client; a construction error returns -1.
                xmodem = (_connectionMode == ConnMode.USB) ?
                    new XModem.XModem(serialListener) : new XModem.XModem(telnetstream, telnetreader, tcpClient);
            }
            catch (Exception ex)
            {
                exce = new JalvirixException("xmodem creating with mode " + _connectionMode, ex);
                ret = -1;
            }

            if (xmodem != null)
            {
                // Assign an event to be triggered everytime a packet is successfully sent
                var e = new EventArgs();
                var handler = UpdateProgressBar;
                int bytesSent = 0;
                // Each PacketSent adds 1024, so progress reports 1024, 2048 and 3072 for three
                // packets; the event after a successful transmit then sends the exact length, for
                // example 2500.
                xmodem.PacketSent += delegate (object _sender, EventArgs _args) {
                    bytesSent += 1024;
                    if (handler != null)
                    {
                        handler(bytesSent, e);
                    }
                };

                // Waits until a read already under way in the worker finishes before XModem takes
                // the stream.
                while (_isTelnetReading)
                {
                    Thread.Sleep(50);
                }

                try
                {
                    // Tell the modem to transmit the bytes to send, 'end of transmition is true'
                    int sizeForSending = bytesToSend.Length;
                    ret = xmodem.XmodemTransmit(bytesToSend, sizeForSending, true);
                }
                catch (Exception ex)
                {
                    exce = new JalvirixException(nameof(xmodem.XmodemTransmit), ex);
                    ret = -1;
                }

                // On success, _isSendingData is cleared. In IP mode a firmware transfer also ends
                // here with FirmwareUpdateOK, while over USB the device's FW reply decides the
                // result in ReceiveCallbackSerial.
                if (ret > -1)
                {
                    if (handler != null)
                    {
                        handler(bytesToSend.Length, e);
                    }
                    _isSendingData = false;

                    //If sendFirmware mode ended successfully in Ethernet we must show "File successfully sended"
                    if (_connectionMode == ConnMode.IP && _isSendingFirmware)
                    {
                        _isSendingFirmware = false;
                        if (FirmwareUpdateOK != null)
                        {
                            FirmwareUpdateOK("", e);
                        }
                    }
                    if (_connectionMode == ConnMode.IP)
                    {
                        // IP mode waits 500 ms after a successful transfer before returning.
                        Thread.Sleep(500);
                    }
                }
                
            }

            if (exce != null)
            {
                JalvirixLog.WriteError("Sending data to device", exce);
            }

            return ret;
        }

        /// <summary>
        /// This method checks is connected devise is a given application.
        /// </summary>
        /// <param name="devices">Devices list.</param>
        /// <returns>True if device App is given application, False if not</returns>
        public bool IsTestByShell(List<DiscoveredDevice> devices)
        {
            try
            {
                // Only USB connections qualify, and only the first discovered device is checked; a
                // null list or appName ends in the catch, which logs and returns false.
                if (_connectionMode == ConnMode.USB && devices.Count > 0 && devices[0].appName.ToUpper().Contains(APPNAME_TESTBYSHELL))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
				JalvirixLog.WriteError(ex);
                return false;
            }
        }

        #region Methods to Get Files

        private void ReceivePROJ()
        {
            if (!_isConnected)
            {
                return;
            }

            // Waits up to 20 passes of 100 ms, about 2 s, for ReadyToReceiveData; without it the
            // receive is reported through ConnectionLoss.
            for (int secondsWaiting = 0; !_isReadyToReceiveData && secondsWaiting < 20; secondsWaiting++)
            {
                System.Threading.Thread.Sleep(100);
            }
            if (!_isReadyToReceiveData)
            {
                EventHandler handler = ConnectionLoss;
                handler("Error receiving file. Please, reconnect with the device.", new EventArgs());
                return;
            }

            // _isReceivingData is set before the 1 s pause, so the reader worker is idle and
            // MonitorTCPClient skips its check by the time XModem starts.
            _isReceivingData = true;
            _isReadyToReceiveData = false;

            Thread.Sleep(1000);

            byte[] bytes = ReceiveDataFromDevice(totalReceptionBytes);
            if (bytes == null)
            {
                _isReceivingData = false;
                EventHandler handlerIsFail = ConnectionLoss;
                handlerIsFail("Error receiving file. Please, reconnect with the device.", new EventArgs());

                return;
            }
            
            // The result is cut to totalReceptionBytes: if three 1024-byte packets give 3072 bytes
            // and 2500 are expected, NewProjectReceived gets 2500 bytes as its sender.
            byte[] rawData = new byte[totalReceptionBytes];
            Buffer.BlockCopy(bytes, 0, rawData, 0, totalReceptionBytes);

            _isReceivingData = false;

            EventHandler handlerProj = NewProjectReceived;
            handlerProj(rawData, new EventArgs());
        }

        /// <summary>
        /// True while any data or firmware transfer runs; pending ready flags and restarts do not
        /// count here, unlike in AllowSend.
        /// </summary>
        internal bool IsTransfering()
        {
            bool ret = false;
            if (_isReceivingData || _isSendingData || _isSendingFirmware)
            {
                ret = true;
            }
            return ret;
        }

        internal void ForceStopTransfering()
        {
            // Only one kind of transfer is stopped, checked in the order firmware, data send,
            // receive; a receive is stopped by dropping the whole link.
            if (_isSendingFirmware)
            {
                if (sendingFirm != null)
                {
                    if (sendingFirm.IsAlive)
                    {
                        sendingFirm.Abort();
                    }
                }
                _isSendingFirmware = false;
            }
            else if (_isSendingData)
            {
                if (_sendingComplete != null)
                {
                    if (_sendingComplete.IsAlive)
                    {
                        _sendingComplete.Abort();
                    }
                }
            }
            else if (_isReceivingData)
            {
                // Disconnect clears every transfer flag and closes the stream or port under the
                // receiving XModem.
                Disconnect();
            }
        }

        private void ReceiveCMPLT()
        {
            if (!_isConnected)
            {
                return;
            }

            // Same sequence as ReceivePROJ, but the wait allows 40 passes of 100 ms, about 4 s,
            // and _isReceivingData is set only after a 100 ms pause.
            for (int secondsWaiting = 0; !_isReadyToReceiveData && secondsWaiting < 40; secondsWaiting++)
            {
                System.Threading.Thread.Sleep(100);
            }
            if (!_isReadyToReceiveData)
            {
                EventHandler handler = ConnectionLoss;
                handler("Error receiving file. Please, reconnect with the device.", new EventArgs());
                return;
            }

            _isReadyToReceiveData = false;

            System.Threading.Thread.Sleep(100);
            _isReceivingData = true;

            byte[] bytes = ReceiveDataFromDevice(totalReceptionBytes);
            if (bytes == null)
            {
                _isReceivingData = false;
                EventHandler handlerIsFail = ConnectionLoss;
                handlerIsFail("Error receiving file. Please, reconnect with the device.", new EventArgs());

                return;
            }
            byte[] rawData = new byte[totalReceptionBytes];
            Buffer.BlockCopy(bytes, 0, rawData, 0, totalReceptionBytes);

            _isReceivingData = false;

            EventHandler handlerCmplt = NewProjectReceived;
            handlerCmplt(rawData, new EventArgs());
        }

        private void ReceiveCFG()
        {
            if (!_isConnected)
            {
                return;
            }

            // This wait has no time limit; it ends only when a caller sets ReadyToReceiveData.
            while (!_isReadyToReceiveData)
            {
                System.Threading.Thread.Sleep(100);
            }

            _isReceivingData = true;
            _isReadyToReceiveData = false;

            // After a 2 s pause, totalReceptionBytes are received; a null result is reported
            // through ConnectionLoss.
            System.Threading.Thread.Sleep(2000);

            byte[] bytes = ReceiveDataFromDevice(totalReceptionBytes);
            if (bytes == null)
            {
                _isReceivingData = false;
                EventHandler handlerIsCfgFail = ConnectionLoss;
                handlerIsCfgFail("Error receiving file. Please, reconnect with the device.", new EventArgs());

                return;
            }
            byte[] rawData = new byte[totalReceptionBytes];
            Buffer.BlockCopy(bytes, 0, rawData, 0, totalReceptionBytes);
        }

        /// <summary>
        /// Call this method to receive binary data from a device using the modem instance (XModem Class).
        /// </summary>
        /// <param name="totalBytesForReceive">Set the numbre bytes for receive.</param>
        /// <returns>Return a byte array with the raw data received.</returns>
        private byte[] ReceiveDataFromDevice(int totalBytesForReceive)
        {
            XModem.XModem xmodem = null;
            byte[] bytes = null;
            Exception exceFromRawInfo = null;
            EventArgs args = new EventArgs();
            EventHandler handler = UpdateReceptionProgressBar;

            try
            {
                if (_connectionMode == ConnMode.USB)
                {
                    // In USB mode the DataReceived handler is removed first, so
                    // ReceiveCallbackSerial does not consume bytes meant for XModem.
                    serialListener.DataReceived -= ReceiveCallbackSerial;
                    xmodem = new XModem.XModem(serialListener);
                }
                else
                {
                    xmodem = new XModem.XModem(telnetstream, telnetreader, tcpClient);
                }
            }
            catch (Exception e)
            {
                exceFromRawInfo = e;
            }

            if (exceFromRawInfo == null && xmodem != null)
            {
                int bytesReceived = 0;
                // Each received packet adds 1024, and progress goes out as the text
                // received;total, for example 2048;5000 after two packets of a 5000-byte file.
                xmodem.PacketReceived += delegate (object _send, EventArgs _args) {
                    bytesReceived += 1024;
                    handler(String.Format("{0};{1}", bytesReceived.ToString(), totalBytesForReceive), args);
                };

                // Wait while the reader is reading bytes
                while (_isTelnetReading)
                {
                    Thread.Sleep(100);
                }

                try
                {
                    // The receive length comes from the totalReceptionBytes field; every caller
                    // passes that same field as totalBytesForReceive.
                    bytes = xmodem.XModemReceive(true, totalReceptionBytes);
                }
                catch (Exception ex)
                {
                    exceFromRawInfo = ex;
                    bytes = null;
                }

                // The serial handler is reattached whether or not the receive succeeded.
                // Restore USB event mechanism
                if (_connectionMode == ConnMode.USB)
                {
                    serialListener.DataReceived += ReceiveCallbackSerial;
                }
                if (exceFromRawInfo != null)
                {
                    JalvirixLog.WriteError(exceFromRawInfo);
                }
            }
            else if (exceFromRawInfo != null)
            {
                JalvirixLog.WriteError(exceFromRawInfo);
            }
            // A null result means the modem could not be built or the receive threw; each Receive*
            // caller turns it into ConnectionLoss.
            return bytes;
        }

        #endregion

        #region Telnet Monitor
		/// <summary>
		/// Check if exist an available connection.
		/// </summary>
		/// <returns>True if TcpClient conection is created (exist or can been created).
		/// False is not TcpClient object exist.</returns>
		private bool canUseTelnetReader()
		{
			// True once ConnectIPTCP has set both a client and a reader; the worker tests this
			// before each pass.
			return tcpClient != null && telnetreader != null && telnetreader.BaseStream != null;
		}

		/// <summary>
		/// Checks if we can ready the connected device response.
		/// </summary>
		/// <returns>True if can read, False if cannot.</returns>
		private bool canReadTelnet()
		{
			// DataAvailable lets the worker read only when bytes are waiting, so the read that
			// follows does not block on an idle link.
			return telnetreader.BaseStream.CanRead && telnetstream.DataAvailable;
		}

		/// <summary>
		/// Check if we can read the connected device response. It tries to checks if we are
		/// sending a file or we are starting a new connection.
		/// </summary>
		/// <returns></returns>
		private bool checkPreReceiving()
		{
			// False during any transfer, which leaves the stream to XModem.
			return !_isSendingData && !_isReceivingData && !_isSendingFirmware;
		}

		/// <summary>
		/// Check if it is necessary to set time out to cancel our request to device because
		/// it doesn't answer.
		/// </summary>
		private void setReaderTimeout()
		{
			if (canUseTelnetReader())
			{
				// Timeout.Infinite is -1, so a read never times out; reads start only when data is
				// available.
				telnetreader.BaseStream.ReadTimeout = Timeout.Infinite;
			}
		}

		/// <summary>
		/// Runs on the BackgroundWorker until it is cancelled. When a reader exists and no transfer
		/// is running, it drains the network stream in 1024-byte reads, passes the text to
		/// ReceiveCallbackTCP and pauses 100 ms; otherwise it checks again after 1 s.
		/// </summary>
		private void serialTask_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            BackgroundWorker backgroundWorker = (BackgroundWorker)sender;

			int readedBytes = 0;

			while (!backgroundWorker.CancellationPending)
            {
                if (canUseTelnetReader() && checkPreReceiving())
                {
					// Check if the reading operation already started
					_isTelnetReading = false;
					bool readingException = false;

					StringBuilder sb = new StringBuilder();
                    string message = "";					

					// We need to process data read from the telnet buffer
					// But it must not happen if the port has been closed in the middle
					// of the reading process.
					setReaderTimeout();

					try
                    {
                        // _isTelnetReading is true only across the read, so SendDataToDevice and
                        // ReceiveDataFromDevice wait for it before taking the stream.
                        _isTelnetReading = true;

						// In every iteration of our loop we are going to read all data till we send a line or other

						if (canUseTelnetReader() && canReadTelnet())
						{
							do
							{
								var readed = new byte[1024];
								readedBytes = telnetreader.BaseStream.Read(readed, 0, readed.Length);

								// Each chunk is decoded as ASCII and trimmed, so line breaks at
								// chunk edges disappear, and several replies that arrive together
								// reach ReceiveCallbackTCP as one string, where its Contains tests
								// still find markers.
								sb.AppendFormat("{0}", System.Text.Encoding.ASCII.GetString(readed, 0, readedBytes).Trim());
							}
							while (((NetworkStream)telnetreader.BaseStream).DataAvailable);
						}
                    }
					catch (System.Net.Sockets.SocketException ex)
					{
						// A socket error is dropped without a log or the 500 ms back-off, and any
						// text read before the error is still passed on.
						SocketError err = ex.SocketErrorCode;
					}
					catch (Exception ex)
					{
						JalvirixLog.WriteError(ex);
						readingException = true;
					}

					message = sb.ToString();
					_isTelnetReading = false;
					
					// After any other read error, the loop waits 500 ms before its regular 100 ms
					// pause, and the text read so far is not passed on.
					if (readingException)
					{
						Thread.Sleep(500);
					}
					else if(message != null && message != "")
                    {
						ReceiveCallbackTCP(message);
					}
					Thread.Sleep(100);
				}
                else
                {
                    Thread.Sleep(1000);
                }
            }
        }
        #endregion

        internal void StopTransmission()
        {
            // This clears the firmware flag even when no firmware thread is running, and it leaves
            // data sends alone.
            if (sendingFirm != null)
            {
                if (sendingFirm.IsAlive)
                {
                    sendingFirm.Abort();
                }
            }
            _isSendingFirmware = false;

        }

        internal void ReceivePROJFile()
        {
            // Each Receive*File method starts the matching receive on its own thread; the STA
            // apartment is set before Start, which SetApartmentState requires.
            Thread receivingPROJ = new Thread(delegate () { ReceivePROJ(); });
            receivingPROJ.SetApartmentState(ApartmentState.STA);
            receivingPROJ.Start();
        }

        internal void ReceiveCMPLTFile()
        {
            Thread receivingCMPLT = new Thread(delegate () { ReceiveCMPLT(); });
            receivingCMPLT.SetApartmentState(ApartmentState.STA);
            receivingCMPLT.Priority = ThreadPriority.Highest;
            receivingCMPLT.Start();
        }
        internal void ReceiveCFGFile()
        {
            Thread receivingCFG = new Thread(delegate () { ReceiveCFG(); });
            receivingCFG.Name = nameof(SelroTor) + "." + nameof(receivingCFG);
            receivingCFG.Start();
        }

        internal void StartAdminModeThread()
        {
            adminModeMonitor = new Thread(MonitorAdminMode);
            adminModeMonitor.Name = nameof(SelroTor) + "." + nameof(adminModeMonitor);
            adminModeMonitor.Start();
        }

        public void UpdateConsoleFlags(string message)
        {
            // 0: selects the internal side and 1: the external one; COMMS=1 or COMMS=0 sets the
            // comms flag, and DEBUG takes the integer after the first '=', so 1:DEBUG=3 sets
            // externalDebugLevel to 3. Tests run in order, with 0: before 1: and COMMS before
            // DEBUG, and a non-numeric level throws FormatException to the caller.
            if (message.Contains("0:") && message.Contains("COMMS=1"))
            {
                internalCommsEnabled = true;
                return;
            }
            else if (message.Contains("0:") && message.Contains("COMMS=0"))
            {
                internalCommsEnabled = false;
                return;
            }
            else if (message.Contains("1:") && message.Contains("COMMS=1"))
            {
                externalCommsEnabled = true;
                return;
            }
            else if (message.Contains("1:") && message.Contains("COMMS=0"))
            {
                externalCommsEnabled = false;
                return;
            }
            else if (message.Contains("0:") && message.Contains("DEBUG"))
            {
                internalDebugLevel = Convert.ToInt32(message.Split(new char[] { '=' })[1]);
                return;
            }
            else if (message.Contains("1:") && message.Contains("DEBUG"))
            {
                externalDebugLevel = Convert.ToInt32(message.Split(new char[] { '=' })[1]);
                return;
            }
        }

        internal void UpdateInternalFlags(string message)
        {
            // Any '1' in a COMMS message enables internal comms, otherwise it is disabled, so
            // COMMS=1 enables and COMMS=0 disables; a DEBUG message sets the level from the text
            // after the first '='.
            if (message.Contains("COMMS"))
            {
                if (message.Contains("1"))
                {
                    internalCommsEnabled = true;
                    return;
                }
                else
                {
                    internalCommsEnabled = false;
                }
                return;
            }
            else if (message.Contains("DEBUG"))
            {
                internalDebugLevel = Convert.ToInt32(message.Split('=')[1]);
                return;
            }
        }

        internal void UpdateExternalFlags(string message)
        {

            // Same rules as UpdateInternalFlags, applied to the external comms flag and the
            // external debug level.
            if (message.Contains("COMMS"))
            {
                if (message.Contains("1"))
                {
                    externalCommsEnabled = true;
                    return;
                }
                else
                {
                    externalCommsEnabled = false;
                }
                return;
            }
            else if (message.Contains("DEBUG"))
            {
                externalDebugLevel = Convert.ToInt32(message.Split('=')[1]);
                return;
            }
        }

        #region PC keepalive messages

        internal void StartKeepAlive()
        {
            // Clears any stop request; both handshakes call this once they complete.
            stopKeepAlive = false;
            // A new monitor is started only when none exists or the existing one has ended, so a
            // running or sleeping instance is not duplicated.
            if (_keepAliveMonitor == null || !_keepAliveMonitor.IsAlive)
            {
                _keepAliveMonitor = new Thread(MonitorKeepAlive);
                _keepAliveMonitor.IsBackground = true;
                _keepAliveMonitor.Start();
            }
        }

        internal void StopKeepAlive()
        {
            // Only requests the stop; the monitor sees it within one 800 ms sleep and clears the
            // flag again as it exits.
            stopKeepAlive = true;
            Thread.Sleep(100);
        }
        #endregion
    }
}
