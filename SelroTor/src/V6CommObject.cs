/*
 * Manages a link to a device over TCP or a serial port, and finds devices by broadcasting "INFO?"
 * over UDP. Incoming text comes from three places: a BackgroundWorker reading the TCP stream, the
 * serial DataReceived event, and a UDP receive callback. TCP and serial text is split into CR LF
 * lines and passed through ProcessMessageReceived, which updates shared flags and raises
 * NewCommMessage. File sends and receives run on their own threads: they send a command, poll the
 * flags set by the message handlers, move the data with XModem, then wait for an OK or ERR line.
 * Monitor threads check the link and a keep-alive thread raises SendSponsStatus. The TCP, serial
 * and UDP objects are static fields, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using SelroTor.Encrypt;
using SelroTor.XModem;
using System.IO.Ports;
using System.Threading;
using System.ComponentModel;
using System.IO;
using System.Text;
using SelroTor.Enums;
using System.Diagnostics;
using System.Configuration;

namespace SelroTor
{
    /// <summary>
    /// The state flags below are plain fields read and written from several threads. The message
    /// handlers set them, and the transfer and admin methods poll them in fixed sleep steps until
    /// they change or a step limit runs out.
    /// </summary>
    public class V6CommObject : IDisposable
    {
        /// <summary>
        /// IsTestByShell compares this against the upper-cased application name with Contains, so
        /// the match ignores case and may sit anywhere in the name.
        /// </summary>
        private const string APPNAME_TESTBYSHELL = "TESTBYSHELL";

        /// <summary>
        /// Created in the constructor and held by ProcessMessageReceived around each NewCommMessage
        /// call, so lines from the TCP worker and the serial event thread are raised one at a time.
        /// </summary>
        private Mutex processMutex;

        #region Events

        /// <summary>
        /// Raised once per processed line with the line text as sender, and by the UDP callback for
        /// each discovery reply other than "INFO?".
        /// </summary>
        public event EventHandler NewCommMessage;
        /// <summary>
        /// Raised by SendString with the outgoing text, without its line ending, when showConsole
        /// is true.
        /// </summary>
        public event EventHandler ShowConsole;
        /// <summary>
        /// The sender is the running byte count as an int: 1024 per XModem packet, then the exact
        /// length once the send succeeds.
        /// </summary>
        public event EventHandler IncrementSendData;
        /// <summary>
        /// The sender is a string "received;total", for example "2048;5120" after two 1K packets of
        /// a 5120-byte file.
        /// </summary>
        public event EventHandler IncrementReceiveData;
        public event EventHandler IncrementSendFirmware;
        /// <summary>
        /// Raised with a null sender once the login or INFO:END exchange completes, just after the
        /// connected flags are set.
        /// </summary>
        public event EventHandler ConnectionStablished;
        /// <summary>
        /// Raised directly, without a null check, when "Client disconnected" arrives during a
        /// connect, so a subscriber is needed while connecting.
        /// </summary>
        public event EventHandler ConnectionRefused;
        /// <summary>
        /// Raised by MonitorTCPClient and MonitorSerialClient with an empty string as sender. It is
        /// invoked without a null check, so a subscriber is needed while those monitors run.
        /// </summary>
        public event EventHandler ConnectionLoss;
        /// <summary>
        /// Raised by the keep-alive thread about every 80 s, with that thread's managed id as
        /// sender. The first raise comes one full cycle after the thread starts.
        /// </summary>
        public event EventHandler SendSponsStatus;
        /// <summary>
        /// The *ReceivedOK events carry the received byte array, cut to the size the device
        /// announced. The *ReceivedNOK events carry a DataReceptionError value.
        /// </summary>
        public event EventHandler CompleteReceivedOK;
        public event EventHandler CompleteReceivedNOK;
        public event EventHandler ProjectReceivedOK;
        public event EventHandler ProjectReceivedNOK;
        public event EventHandler XBLReceivedOK;
        public event EventHandler XBLReceivedNOK;
        /// <summary>
        /// The *SentOK events are raised with a null sender. The *SentNOK events carry a
        /// DataSentError value and are invoked without a null check.
        /// </summary>
        public event EventHandler CompleteSentOK;
        public event EventHandler CompleteSentNOK;
        public event EventHandler ProjectSentOK;
        public event EventHandler ProjectSentNOK;
        public event EventHandler XBLSentOK;
        public event EventHandler XBLSentNOK;
        public event EventHandler FirmwareSentOK;
        public event EventHandler FirmwareSentNOK;
        /// <summary>
        /// The sender is the caught Exception. LogThisException forwards here, and most failures in
        /// this class are reported only through this event.
        /// </summary>
        public event EventHandler LogException;
        public event EventHandler LogMessage;
        /// <summary>
        /// The sender is a List&lt;string&gt; holding the application name from the last
        /// INFO:APPNAME line and the version from INFO:APPLIC.
        /// </summary>
        public event EventHandler AppNameReceived;

        #endregion

        #region TimeoutValues

        const int MILISECONDS_KEEPALIVE = 80000;
        const int MILISECONDS_TCP_PING = 8000;
        const int MILISECONDS_SERIAL_PING = 8000;
        const int MILISECONDS_KEEPALIVE_ADMIN = 120000;
        const int MILISECONDS_WAITDATA = 4000;
        /// <summary>
        /// Passed as checkTimeout to StartSendProcess, which divides by 100 to get poll steps:
        /// 25000 gives 250 steps and 30000 gives 300 steps of 100 ms, for firmware and for other
        /// files.
        /// </summary>
        const int MILISECONDS_TOUT_FWOK = 25000;
        const int MILISECONDS_TOUT_FILEOK = 30000;
        const int MILISECONDS_TOUT_ADMINMODE = 2000;
        const int MILISECONDS_WAITRESPONSE = 10000;

        #endregion

        private const int MAX_LENGHT_MESSAGE = 800;

        public bool MustAbort { get; set; }
        //Flags
        bool _isConnected = false;
        bool _isConnecting = false;
        bool _isWaitingInfo = false;
        bool _isTelnetReading = false;
        bool _isWaitingAppInfo = false;
        bool _isDiscovering = false;
        bool _isWaitingAdminKey = false;
        bool _isWaitingAdminOK = false;
        bool _isSendingData = false;
        /// <summary>
        /// Only ManageSendReceiveMessages moves this from WAITING to OK or ERROR. The transfer
        /// methods set WAITING after the data has moved and reset it to IDLE when they finish, so
        /// OK or ERR lines that arrive outside a wait are ignored.
        /// </summary>
        private FileValidation _checkingState = FileValidation.IDLE;
        bool _isReceivingData = false;
        bool _isReadyToReceiveData = false;
        bool _isReadyToSendData = false;
        bool _isRestarting = false;
        bool _isAdminMode = false;
        bool _isBLMode = false;
        bool _stopKeepAlive = false;
        bool _stopMonitor = false;
        /// <summary>
        /// Cleared by a RECV*:INVALID line. ReceiveDataFromDevice sets it to true before asking,
        /// and reads it on a READY timeout to pick between ReceivedActualProject and
        /// NoReadyFromDevice.
        /// </summary>
        private bool _isValidReceiveProject = true;

        /// <summary>
        /// Selects the channel used by SendString, XModem and the monitor threads. It is set by
        /// ConnectIPTCP, ConnectSerial and GetComPortInformation, so the last of these calls
        /// decides where sends go.
        /// </summary>
        ConnMode _connectionMode = ConnMode.TCP;

        /// <summary>
        /// True only when none of the five transfer or restart flags is set. For example, a READY
        /// line from the device sets _isReadyToSendData and makes this false until the transfer
        /// starts.
        /// </summary>
        public bool AllowSend { get { return (_isSendingData || _isReceivingData || _isReadyToReceiveData || _isReadyToSendData || _isRestarting) ? false : true; } }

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
        public bool IsSendingData
        {
            get { return _isSendingData; }
            set { _isSendingData = value; }
        }
        public bool IsReceivingData
        {
            get { return _isReceivingData; }
            set { _isReceivingData = value; }
        }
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
        /// <summary>
        /// Set by ManageSendReceiveMessages from the number in a RECV*:READY line.
        /// ReceiveDataFromDevice copies it once READY arrives and uses the copy as the expected
        /// size.
        /// </summary>
        public int totalReceptionBytes = 0;

        //Communications Flags
        public bool commsEnabled, internalCommsEnabled, externalCommsEnabled; // Variables used to control the communications of the 'controller'
        //ConsoleDEBUG Flags
        public int debugLevel, internalDebugLevel, externalDebugLevel; // Variables used to debug the 'controller'

        #region TCPConnection

        private int _portIP;
        public string addressIP = "";
        /// <summary>
        /// Public and static. Discover replaces it on each call, and StopDiscover, CloseListener
        /// and Dispose close it, so closing it from one instance ends discovery for all of them.
        /// </summary>
        public static UdpClient udpListener;
        /// <summary>
        /// Static, like the stream fields below, so one TCP link is shared by every instance. A
        /// second ConnectIPTCP closes the first link.
        /// </summary>
        static TcpClient tcpClient;
        /// <summary>
        /// Runs BackgroundWorker_TCP_DoWork. It is created anew on each ConnectIPTCP and cancelled
        /// in CloseTCPConnectionObjects.
        /// </summary>
        private static BackgroundWorker tcpBakgroundWorker;
        /// <summary>
        /// The NetworkStream set by ConnectStreams. The reader worker reads lines from it and
        /// XModem moves file data over it.
        /// </summary>
        static NetworkStream telnetstream;
        /// <summary>
        /// The reader over telnetstream. This class uses it only to check that the link is open and
        /// to hand it to XModem; the line reads go straight to telnetstream.
        /// </summary>
        static StreamReader tcpStreamReader;
        static StreamWriter telnetwriter;
        /// <summary>
        /// Built in ConnectIPTCP from the password. ManageConnectingMessages uses it to answer the
        /// LOGIN1 challenge with LOGIN2.
        /// </summary>
        IboxLogin loginObj = null;

        #endregion

        #region SerialConnection
        /// <summary>
        /// Static. ConnectSerial and GetComPortInformation each replace it, and XModem uses it
        /// directly during serial transfers.
        /// </summary>
        private static SerialPort serialListener = null;
        /// <summary>
        /// Holds the text after the last CR LF between DataReceived events, so a line split across
        /// two events is joined before it is processed.
        /// </summary>
        public string serialBuffer = null;
        public string portSerial = "";

        #endregion

        /// <summary>
        /// Static. Set from an INFO:APPNAME line and paired with the version when INFO:APPLIC
        /// arrives, so APPNAME has to come first for the pair to carry a name.
        /// </summary>
        private static string appName;

        /// <summary>
        /// Set from the text between the first and second '=' of a KEY= reply, so "KEY=abc" gives
        /// "abc". EnterAdminMode treats an empty value as a failed entry.
        /// </summary>
        public string adminModeKey = "";

        /// <summary>
        /// Starts in TCP mode with the mutex that serialises NewCommMessage.
        /// </summary>
        public V6CommObject()
        {
            _connectionMode = ConnMode.TCP;
            processMutex = new Mutex();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes only the static UDP client. The TCP and serial objects are closed by Disconnect,
        /// so callers that connected need to call Disconnect before disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (udpListener != null)
                udpListener.Close();
        }

        /// <summary>
        /// Wraps the given stream in the shared reader and writer. AutoFlush makes each WriteLine
        /// reach the socket at once. The reader worker begins reading only once these fields are
        /// set.
        /// </summary>
        public static void ConnectStreams(NetworkStream netStream)
        {
            telnetstream = netStream;
            tcpStreamReader = new StreamReader(telnetstream);
            telnetwriter = new StreamWriter(telnetstream);
            telnetwriter.AutoFlush = true;
        }

        #region CommObj

        /// <summary>
        /// Util for CLI: try to open a TCP connection to JalvirixBox, using the password provided. If the connection is successfull, all events will be received.
        /// </summary>
        /// <param name="ip">IP address of the target device</param>
        /// <param name="pwd">User password to entry JalvirixBox. Usually it will be admin</param>
        /// <returns></returns>
        public ConnectionError ConnectIPTCP(string ip, int port, string pwd, out string errorMessage)
        {
            // Returning None means the socket opened and LOGIN0 was written, not that the login is
            // done. The link counts as connected only when ManageConnectingMessages sees the OK
            // reply, and _isConnecting sends replies there until then.
            _isConnecting = true;
            _connectionMode = ConnMode.TCP;
            addressIP = ip;
            _portIP = port;
            // An earlier link is closed with its reader worker, which would read the new stream
            // too.
            if (tcpClient != null)
            {
                CloseTCPConnectionObjects();
                tcpClient = null;
            }

            Exception exceptionHappened = null;
            try
            {
                // Define a new BackgroundWorker class instance.
                tcpBakgroundWorker = new System.ComponentModel.BackgroundWorker();
                tcpBakgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(BackgroundWorker_TCP_DoWork);
                tcpBakgroundWorker.WorkerSupportsCancellation = true;
                tcpBakgroundWorker.WorkerReportsProgress = true;
                // The worker starts before the socket exists. It sleeps in 1 s steps until
                // TelnetReaderAvailable is true, which happens once ConnectStreams below has run.
                tcpBakgroundWorker.RunWorkerAsync();

                tcpClient = new TcpClient();
                IAsyncResult ar = tcpClient.BeginConnect(addressIP, _portIP, null, null);

                // Allows 2 s for the TCP connect. After that the attempt is dropped and
                // NoDataFromIP is returned.
                if (!ar.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2)))
                {
                    // Disconnect clears every flag, including _isConnecting, and cancels the
                    // worker started above, so a timed-out attempt leaves nothing running.
                    Disconnect();
                    errorMessage = "";
                    return ConnectionError.NoDataFromIP;
                }
                // EndConnect throws if the connect failed, for example when it is refused. The
                // catch below turns that into UnknownError, with the stack trace as errorMessage.
                tcpClient.EndConnect(ar);

                // NoDelay turns off Nagle's algorithm, so each short command line is sent at once
                // instead of being held back to join later writes.
                tcpClient.NoDelay = true;
                tcpClient.Client.DontFragment = true;
                ConnectStreams(tcpClient.GetStream());

                // The handshake runs in three steps. LOGIN0 carries the user "admin" and the
                // object's first value; the device answers with LOGIN1; ManageConnectingMessages
                // replies with LOGIN2; a following reply containing "OK" establishes the link.
                loginObj = new IboxLogin(pwd);
                SendString("LOGIN0=admin;" + loginObj.getLOGIN0(), false);
            }
            catch (Exception ex)
            {
                exceptionHappened = ex;
            }

            if (exceptionHappened != null)
            {
                Disconnect();
                errorMessage = exceptionHappened.StackTrace;
                return ConnectionError.UnknownError;
            }
            errorMessage = "";
            return ConnectionError.None;
        }

        /// <summary>
        /// The port is set to 115200 baud, 8 data bits, no parity and 1 stop bit, then "INFO?" is
        /// sent. None means the port opened. The link becomes connected only when an INFO:END line
        /// arrives while _isConnecting is set.
        /// </summary>
        public ConnectionError ConnectSerial(string serialListenerPort, out string errorMessage)
        {
            serialBuffer = "";
            errorMessage = "";
            _connectionMode = ConnMode.Serial;
            _isConnecting = true;
            portSerial = serialListenerPort;
            bool portListed = false;
            Exception exceptionHappened = null;
            try
            {

                // Opens the port only if it is listed by the OS. Otherwise UnknownError is returned
                // without an error message.
                foreach (string portName in DiscoverSerialPorts())
                {

                    if (portName == portSerial)
                        portListed = true;
                }
                if (portListed)
                {
                    serialListener = new System.IO.Ports.SerialPort(portSerial);
                    serialListener.BaudRate = 115200;
                    serialListener.Parity = Parity.None;
                    serialListener.StopBits = StopBits.One;
                    serialListener.DataBits = 8;
                    serialListener.Open();
                    serialListener.NewLine = "\r\n";
                    // The timeout affects blocking reads on the port, such as those made by
                    // XModem. ReadExisting in the DataReceived handler returns without waiting.
                    serialListener.ReadTimeout = 500;

                    // DataReceived is raised on a thread-pool thread, so ReceiveCallbackSerial and
                    // everything it calls run apart from the caller.
                    serialListener.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(ReceiveCallbackSerial);
                    System.Threading.Thread.Sleep(100);

                    // The device's INFO reply ends with INFO:END, which ManageConnectingMessages
                    // takes as the serial connect completing.
                    SendString("INFO?", true);
                }
                else
                {
                    _isConnecting = false;
                    return ConnectionError.UnknownError;
                }
            }
            catch (UnauthorizedAccessException)
            {
                return ConnectionError.UnknownSerialPort;
            }
            catch (Exception ex)
            {
                exceptionHappened = ex;
            }
            if (exceptionHappened != null)
            {
                errorMessage = exceptionHappened.StackTrace;
                return ConnectionError.UnknownError;
            }
            return ConnectionError.None;
        }

        public void Disconnect()
        {
            // Set before the flags are cleared, so the TCP and serial monitor loops, which test
            // both _isConnected and _stopMonitor, end at their next 50 ms check.
            _stopMonitor = true;
            try
            {
                DisableFlags();

                // Only a serial link has its port emptied and disposed here. The TCP objects are
                // closed below whatever the mode, and missing ones are skipped.
                if (_connectionMode == ConnMode.Serial)
                {
                    if (serialListener != null)
                    {
                        if (serialListener.IsOpen)
                        {
                            serialListener.DiscardOutBuffer();
                            serialListener.DiscardInBuffer();
                        }
                        serialListener.Dispose();
                    }
                }
                // Set after DisableFlags because DisableFlags clears it. Join then waits until the
                // keep-alive thread finishes its current 1.6 s sleep and sees the flags.
                _stopKeepAlive = true;
                if (_keepAliveMonitor != null)
                    _keepAliveMonitor.Join();
                CloseTCPConnectionObjects();
            }
            catch (Exception ex)
            {
                LogThisException(ex);
            }
        }

        /// <summary>
        /// The objects are closed in order: client, reader, writer, stream, then the worker. Once
        /// the reader and writer are closed their BaseStream is null, which makes
        /// TelnetReaderAvailable false and makes SendString disconnect instead of writing.
        /// </summary>
        private void CloseTCPConnectionObjects()
        {
            if (tcpClient != null)
                tcpClient.Close();
            if (tcpStreamReader != null)
            {
                tcpStreamReader.Close();
                tcpStreamReader.Dispose();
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
            if (tcpBakgroundWorker != null)
            {
                // CancelAsync only sets CancellationPending, which the worker checks at the top of
                // its loops. The 10 ms pause gives it a short chance to see the flag before it is
                // disposed; nothing waits for it to end.
                tcpBakgroundWorker.CancelAsync();
                if (tcpBakgroundWorker.IsBusy)
                    System.Threading.Thread.Sleep(10);
                tcpBakgroundWorker.Dispose();
            }
        }

        /// <summary>
        /// Resets every connection, transfer and admin flag and allows the keep-alive thread to run
        /// again. It leaves _checkingState and _stopMonitor unchanged.
        /// </summary>
        private void DisableFlags()
        {
            _isConnected = false;
            _isConnecting = false;
            _isWaitingInfo = false;
            _isTelnetReading = false;
            _isWaitingAppInfo = false;
            _isDiscovering = false;
            _isWaitingAdminKey = false;
            _isWaitingAdminOK = false;
            _isSendingData = false;
            _isReceivingData = false;
            _isReadyToReceiveData = false;
            _isValidReceiveProject = false;
            _isTelnetReading = false;
            _isReadyToSendData = false;
            _isRestarting = false;
            _isAdminMode = false;
            _isBLMode = false;
            _stopKeepAlive = false;
        }

        /// <summary>
        /// Obtains the information about a COMPORT to which a JalvirixBox may be connected to.
        /// </summary>
        /// <param name="comPort">Name of the COM port to ask</param>
        /// <returns></returns>
        public bool GetComPortInformation(string comPort, out COMPortError errorMessage)
        {
            // Returns true once the port opened and "INFO?" was written, not once a device
            // answered. Any reply goes through ReceiveCallbackSerial like a normal serial link.
            // The infinite ReadTimeout makes blocking reads wait until data comes.
            bool moduloEncontrado = false;
            errorMessage = COMPortError.NO_ERROR;
            serialBuffer = "";
            _connectionMode = ConnMode.Serial;
            _isDiscovering = true;

            // The port of an earlier probe is closed before this one replaces it.
            if (serialListener != null)
                serialListener.Dispose();
            serialListener = new System.IO.Ports.SerialPort(comPort, 115200, Parity.None, 8, StopBits.One);
            serialListener.NewLine = "\r\n";
            serialListener.ReadTimeout = Timeout.Infinite;
            serialListener.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(ReceiveCallbackSerial);
            try
            {
                serialListener.Open();
                SendString("INFO?", true);
                moduloEncontrado = true;
            }
            catch (UnauthorizedAccessException)
            {
                // Windows raises UnauthorizedAccessException when another process holds the port,
                // which gives COMPort_AlreadyInUse. Any other failure to open, such as a port that
                // is gone, gives COMPort_Disconnected.
                errorMessage = COMPortError.COMPort_AlreadyInUse;
            }
            catch (Exception)
            {
                errorMessage = COMPortError.COMPort_Disconnected;
            }

            return moduloEncontrado;
        }

        /// <summary>
        /// Each call sends "INFO?" to UDP port 23: first to the directed broadcast of every IPv4
        /// address on each interface that is up, then to the limited broadcast or the configured
        /// address. Replies reach ReceiveCallbackUDP while _isDiscovering stays true. Returns true
        /// once the last send succeeds.
        /// </summary>
        public bool Discover(string port)
        {
            _isDiscovering = true;
            bool result = false;
            Exception exceptionHappened = null;
            try
            {
                if (udpListener != null)
                    udpListener.Close();
                Thread.Sleep(10);
                // Port 0 lets the OS pick a free local port. Devices answer to the port the
                // request came from, so the replies reach this client.
                udpListener = new UdpClient(0);

                udpListener.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, false);
                // The receive is started before any request goes out. Each reply handled in
                // ReceiveCallbackUDP starts the next receive.
                udpListener.BeginReceive(new AsyncCallback(ReceiveCallbackUDP), null);

                Exception exceptionWhileSending = null;

                // The program's setting DiscoveryAddress, when set, is the only address asked:
                // no interface broadcast and no limited broadcast is sent.
                string discoveryAddress = ConfigurationManager.AppSettings["DiscoveryAddress"];
                IEnumerable<NetworkInterface> broadcastInterfaces = string.IsNullOrEmpty(discoveryAddress) ? NetworkInterface.GetAllNetworkInterfaces().Where(o => o.OperationalStatus == OperationalStatus.Up) : Enumerable.Empty<NetworkInterface>();
                foreach (NetworkInterface netInterface in broadcastInterfaces)
                {
                    List<UnicastIPAddressInformation> unicastAdresses = null;
                    try
                    {
                        IPInterfaceProperties ipProps = netInterface.GetIPProperties();
                        unicastAdresses = new List<UnicastIPAddressInformation>();
                        // Keeps only IPv4 addresses that have a mask, because the broadcast below
                        // is computed byte by byte from the address and its mask.
                        ipProps.UnicastAddresses.Where(o => o.Address != null && o.IPv4Mask != null && o.Address.AddressFamily == AddressFamily.InterNetwork).ToList().ForEach(o => unicastAdresses.Add(o));
                    }
                    catch (Exception ex)
                    {
                        JalvirixLog.WriteMessage("Exception on Discover" + ex.Message);
                    }
                    if (unicastAdresses != null)
                    {
                        foreach (UnicastIPAddressInformation item in unicastAdresses)
                        {
                            IPAddress ipAddress = item.Address;
                            IPAddress maskAddress = item.IPv4Mask;

                            byte[] hostMask = new byte[4];
                            byte[] broadcastAddress = new byte[4];
                            try
                            {
                                for (int i = 0; i < 4; i++)
                                {
                                    hostMask[i] = (byte)~(maskAddress.GetAddressBytes()).ElementAt(i);
                                    broadcastAddress[i] = (byte)((ipAddress.GetAddressBytes()).ElementAt(i) | hostMask[i]);
                                }
                                IPEndPoint broadcastEndP = new IPEndPoint(new IPAddress(broadcastAddress), 23);
                                Byte[] sendBytes = Encoding.UTF8.GetBytes("INFO?");
                                udpListener.Send(sendBytes, sendBytes.Length, broadcastEndP);
                                JalvirixLog.WriteMessage("Sending broadcast INFO? to ip : " + broadcastEndP.ToString());
                            }
                            catch (Exception ex)
                            {
                                // A failing address does not stop the others. The failure is kept
                                // and logged after all of that interface's addresses have been
                                // tried.
                                exceptionWhileSending = ex;
                            }
                        }
                    }
                    
                    if (exceptionWhileSending != null)
                    {
                        // Source is filled in only when empty, so the logged exception shows where
                        // it came from.
                        if (string.IsNullOrEmpty(exceptionWhileSending.Source))
                            exceptionWhileSending.Source = "SelroTor.Discover";
                        LogThisException(exceptionWhileSending);
                    }

                }

                // We send a broadcast any way in case label is in different network.
                Byte[] sendBytes2 = Encoding.UTF8.GetBytes("INFO?");
                string lastAddress = string.IsNullOrEmpty(discoveryAddress) ? "255.255.255.255" : discoveryAddress;
                udpListener.Send(sendBytes2, sendBytes2.Length, lastAddress, 23);
                JalvirixLog.WriteMessage("Sending broadcast INFO? to ip : " + lastAddress);

                result = true;
            }
            catch (Exception ex)
            {
                exceptionHappened = ex;
            }

            if (exceptionHappened != null)
            {
                if (string.IsNullOrEmpty(exceptionHappened.Source))
                    exceptionHappened.Source = "SelroTor.Discover";
                LogThisException(exceptionHappened);
                // On failure the UDP client is closed, so no replies are processed until Discover
                // is called again.
                if (udpListener != null)
                    udpListener.Close();
            }
            return result;
        }

        /// <summary>
        /// Aborts the firmware thread started by SendFWFile if it is still running.
        /// StopFWTransmission does the same thing.
        /// </summary>
        public void CancelFWTransmission()
        {
            if ((_sendingFirm != null) && (_sendingFirm.IsAlive))
                _sendingFirm.Abort();
        }

        /// <summary>
        /// Clearing the flag first makes a pending callback return without starting another
        /// receive. Closing the client ends the receive that is waiting.
        /// </summary>
        public void StopDiscover()
        {
            _isDiscovering = false;
            if (udpListener != null)
                udpListener.Close();
        }

        //  Additional
        public static string[] DiscoverSerialPorts()
        {
            // availablePorts has room for every name, but only the first j filled entries are
            // returned. For example, { "COM1", "LPT1", "COM7" } gives { "COM1", "COM7" }.
            string[] serialPortsNames = SerialPort.GetPortNames();
            string[] availablePorts = new string[serialPortsNames.Length];
            int j = 0;
            foreach (string item in serialPortsNames)
            {
                // Names that do not start with "COM" are skipped; only the COM ports found are
                // returned. Trailing non-digits such as "COM3\0" are dropped.
                if (item.StartsWith("COM"))
                {
                    string parsedNumberPort = item.Substring(3);
                    parsedNumberPort = new string(parsedNumberPort.TakeWhile(char.IsDigit).ToArray());
                    availablePorts[j++] = "COM" + parsedNumberPort;
                }
            }
            return availablePorts.Take(j).ToArray();
        }

        /// <summary>
        /// Sends a string to the connected JalvirixBox
        /// </summary>
        /// <param name="data">String to send</param>
        public void SendString(string data, bool showConsole = false)
        {
            Byte[] sendBytes = System.Text.Encoding.UTF8.GetBytes(data);
            // ShowConsole is raised before the write, so the console shows a command even if the
            // write then fails.
            EventHandler ev = ShowConsole;
            if ((showConsole == true) && (ShowConsole != null))
                ev.Invoke(data, new EventArgs());
            try
            {
                if (_connectionMode == ConnMode.TCP)
                {
                    if (telnetwriter.BaseStream != null)
                    {
                        // WriteLine adds the writer's own NewLine after the explicit CR LF, so
                        // each TCP command ends with both.
                        telnetwriter.WriteLine(data + "\r\n");
                        telnetwriter.Flush();
                    }
                    else
                    {
                        // After CloseTCPConnectionObjects the writer's BaseStream is null, so a
                        // send on a closed TCP link runs Disconnect instead of writing.
                        Disconnect();
                    }
                }
                else
                {
                    if (serialListener != null)
                    {
                        // On a serial link the text is written in the port's encoding. With no
                        // port open, nothing is sent and no error is reported.
                        serialListener.Write(data + "\r\n");
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                LogThisException(ex);
            }
        }

        /// <summary>
        /// Returns at once. SendPROJ runs on a new highest-priority thread and reports through
        /// ProjectSentOK or ProjectSentNOK. A length of -1 means the whole zipBytes array.
        /// </summary>
        public void SendProjectFile(byte[] zipBytes, string fileName, string comments, int length = -1)
        {
            Thread sendProThread = new Thread(() => SendPROJ(zipBytes, fileName, comments, length));
            sendProThread.Priority = ThreadPriority.Highest;
            sendProThread.Start();
        }

        public void SendCompleteFile(byte[] bytes, string fileName, string comments, int zipLength)
        {
            // The thread is stored in _sendingComplete so ForceStopTransfering can abort it.
            _sendingComplete = new Thread(() => SendComplete(bytes, fileName, comments, zipLength));
            _sendingComplete.Start();
        }

        public void SendFWFile(byte[] bytes)
        {
            // The thread is stored in _sendingFirm so CancelFWTransmission, StopFWTransmission and
            // ForceStopTransfering can abort it.
            _sendingFirm = new Thread(() => SendFW(bytes));
            _sendingFirm.Start();
        }
        //**************************************************************
        //  Receive
        private static void CloseListener()
        {
            // The field is set to null as well as closed, so a callback that fires later returns
            // at its first check and does not start another receive.
            if (udpListener != null)
            {
                udpListener.Close();
                udpListener = null;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread each time a datagram arrives or the client closes. If
        /// discovery has stopped, the listener is null or NewCommMessage has no subscriber, it
        /// returns without starting another receive, which ends listening.
        /// </summary>
        public void ReceiveCallbackUDP(IAsyncResult res)
        {
            if ((udpListener == null) || (_isDiscovering == false) || (NewCommMessage == null))
                return;

            EventArgs e = new EventArgs();
            EventHandler ev = null;
            if (NewCommMessage != null)
                ev = NewCommMessage;
            Byte[] received = null;
            string RecvString = "";
            bool unSafeActions = false;
            IPEndPoint RemoteIpEndPoint = null;
            try
            {
                RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, 8000);
                if (udpListener.Client != null)
                {
                    // EndReceive fills RemoteIpEndPoint with the sender's address, replacing the
                    // placeholder above, and returns the datagram bytes.
                    received = udpListener.EndReceive(res, ref RemoteIpEndPoint);
                    RecvString = Encoding.UTF8.GetString(received);
                }
            }
            catch (Exception ex)
            {
                LogThisException(ex);
                unSafeActions = true;
            }
            // An empty reply or a failed receive does not start another receive, so discovery
            // stops here until Discover is called again.
            if (!unSafeActions && !string.IsNullOrEmpty(RecvString))
            {
                // A reply that starts with "JalvirixBox" while a connection is pending marks the
                // link as connected. This also works for a connect that is in progress over TCP.
                if (RecvString.StartsWith("JalvirixBox") && (_isConnecting == true))
                {
                    _stopMonitor = false;
                    _isConnected = true;
                    _isConnecting = false;
                }
                try
                {
                    if ((RecvString != "INFO?") && (ev != null))
                        ev.Invoke(RecvString, e);
                    // Starts the next receive after each handled datagram, so one Discover call
                    // collects replies from several devices. The state object is not used.
                    udpListener.BeginReceive(new AsyncCallback(ReceiveCallbackUDP), new Object());
                }
                catch (Exception ex)
                {
                    LogThisException(ex);
                    unSafeActions = true;
                }
            }
            if (unSafeActions)
            {
                // After a failure it waits 100 ms, then closes and clears the listener so later
                // callbacks stop at the null check.
                Thread.Sleep(100);
                CloseListener();
            }
        }

        /// <summary>
        /// Runs on the port's event thread. While a transfer runs it leaves the bytes unread, so
        /// XModem reads them from the port itself.
        /// </summary>
        public void ReceiveCallbackSerial(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort sp = (SerialPort)sender;
                if (sp.IsOpen)
                {
                    if (!IsTransfering())
                    {
                        string indata = sp.ReadExisting();
                        if (string.IsNullOrEmpty(serialBuffer))
                            serialBuffer = "";

                        serialBuffer += indata;
                        // Only complete lines are handed on; the unfinished tail is kept. For
                        // example, "OK\r\nINF" splits into "OK" and "INF": "OK" is processed and
                        // "INF" kept. A later "O:END\r\n" gives "INFO:END" and an empty last part,
                        // which clears the buffer.
                        if (serialBuffer.Contains("\r\n"))
                        {
                            string[] res = serialBuffer.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                            if (res.Last() != "")
                            {
                                //  Get the last index.
                                int lastIndex = res.Count();
                                serialBuffer = res.ElementAt(lastIndex - 1);
                                res[lastIndex - 1] = null;
                            }
                            else
                                serialBuffer = null;
                            foreach (string item in res)
                            {
                                if (!string.IsNullOrEmpty(item))
                                    ReceiveCallbackTCP(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogThisException(ex);
            }

        }

        /// <summary>
        /// The shared entry point for one complete line from either link. Exceptions from the
        /// handlers, including those thrown by event subscribers, are logged through LogException
        /// and not rethrown.
        /// </summary>
        public void ReceiveCallbackTCP(string message)
        {
            try
            {

                if (!string.IsNullOrEmpty(message))
                {
                    ProcessMessageReceived(message);
                }
            }
            catch (Exception ex)
            {
                LogThisException(ex);
            }
        }
        /// <summary>
        /// Same as ReceiveCallbackTCP but takes the line as an object and casts it. A non-string
        /// argument throws InvalidCastException, which is logged.
        /// </summary>
        private void HandleReceivedBytes(object bytes)
        {
            try
            {
                string message = (string)bytes;
                if (!string.IsNullOrEmpty(message))
                {
                    ProcessMessageReceived(message);
                }
            }
            catch (Exception ex)
            {
                LogThisException(ex);
            }
        }

        /// <summary>
        /// Each handler tests the line with substring checks, so one line can change state in
        /// several handlers. The connecting handler runs only while _isConnecting is set.
        /// </summary>
        private void ProcessMessageReceived(string message)
        {
            if (_isConnecting == true)
            {
                ManageConnectingMessages(message);
            }

            ManageSendReceiveMessages(message);
            ManageAdminMessages(message);
            ManageCompatibilityMessages(message);
            // The mutex keeps the TCP worker and the serial event thread from raising
            // NewCommMessage at the same time. NewCommMessage is invoked without a null check, so
            // it needs a subscriber. If it has none, or one throws, the mutex is still released and
            // the exception is caught by the callers and the event is skipped.
            processMutex.WaitOne();
            try
            {
                NewCommMessage.Invoke(message, new EventArgs());
            }
            finally
            {
                processMutex.ReleaseMutex();
            }
        }

        private void ManageConnectingMessages(string message)
        {


            // Once set, BLMode stays true until DisableFlags clears it on the next Disconnect.
            if (message.Contains("INFO:STATUS:BL"))
            {
                _isBLMode = true;
            }
            if ((message.Contains("Client disconnected")) && (_isConnecting == true))
            {
                _isWaitingInfo = false;
                _stopMonitor = false;
                _isConnected = false;
                _isConnecting = false;
                ConnectionRefused.Invoke(message, new EventArgs());
            }
            if (message.Contains("LOGIN1"))
            {
                // Substring(7) drops the seven characters of "LOGIN1=", so "LOGIN1=xyz" passes
                // "xyz". A negative result sends nothing, and the link stays in the connecting
                // state.
                if (loginObj.processLOGIN1(message.Substring(7)) >= 0)
                {
                    string LOGIN2Str = loginObj.getLOGIN2(false);
                    SendString("LOGIN2=" + LOGIN2Str);
                }
            }
            // The link counts as established on INFO:END over USB, or on a message containing
            // "OK" over TCP, the answer to LOGIN2 (LOGIN1 itself is never taken for it).
            else if (((message.Contains("INFO:END")) && (_connectionMode == ConnMode.Serial)) || ((message.Contains("OK")) && (_connectionMode == ConnMode.TCP)))
            {
                EventHandler ev = ConnectionStablished;
                _stopMonitor = false;
                _isConnected = true;
                _isConnecting = false;
                if (ev != null)
                    ev.Invoke(null, new EventArgs());

                // The monitor started next matches the link type, and both link types then get the
                // keep-alive thread.
                switch (_connectionMode)
                {
                    case ConnMode.Serial:
                        // A new serial monitor is made when none exists or the old one is neither
                        // Background nor WaitSleepJoin. A live monitor spends nearly all its time
                        // in Sleep, so it is usually kept.
                        if (_serialMonitor == null || _serialMonitor.ThreadState != System.Threading.ThreadState.Background && _serialMonitor.ThreadState != System.Threading.ThreadState.WaitSleepJoin)
                        {
                            _serialMonitor = new Thread(MonitorSerialClient);
                            _serialMonitor.Start();
                        }
                        break;
                    case ConnMode.TCP:
                        // Over TCP, "INFO?" is asked again after login so the APPNAME and APPLIC
                        // lines arrive. The new monitor is a background thread, so it does not
                        // keep the process alive.
                        SendString("INFO?", true);
                        _tcpMonitor = new Thread(MonitorTCPClient);
                        _tcpMonitor.IsBackground = true;
                        _tcpMonitor.Start();
                        break;
                }

                StartKeepAlive();
            }

        }
        private void ManageSendReceiveMessages(string message)
        {
            // The READY checks return early, so a READY line does not also reach the OK and ERR
            // checks below.
            if (message.Contains("FWFILE:READY"))
            {
                JalvirixLog.WriteMessage("FWFILE:READY received");
                _isReadyToSendData = true;
                return;
            }

            if (message.Contains("CFGFILE:READY") || message.Contains("PROJFILE:READY") || message.Contains("CMPLTFILE:READY"))
            {
                JalvirixLog.WriteMessage("READY message received: " + message);
                _isReadyToSendData = true;
                return;
            }

            if (message.Contains("RECVPROJ:READY") || message.Contains("RECVCMPLT:READY") || message.Contains("RECVCFG:READY"))
            {
                _isReadyToReceiveData = true;
                // The size is read from one character after ":READY". For "RECVCMPLT:READY,5120",
                // ":READY" starts at 9, so the number starts at 9 + 6 + 1 = 16 and gives 5120.
                // Non-numeric text throws after the ready flag has already been set.
                int sizeStart = message.IndexOf(":READY") + ":READY".Length + 1;
                string bytesStr = message.Substring(sizeStart);
                totalReceptionBytes = Convert.ToInt32(bytesStr);

                return;
            }
            if (message.Contains("RECVPROJ:INVALID") || message.Contains("RECVCMPLT:INVALID") || message.Contains("RECVCFG:INVALID"))
            {
                _isValidReceiveProject = false;
                return;
            }



            // OK and ERR lines count only while a transfer is in WAITING. Any other time they
            // leave _checkingState unchanged.
            switch (_checkingState)
            {
                case FileValidation.WAITING:
                    if (message.Contains("CFGFILE:OK") || message.Contains("CMPLTFILE:OK") || message.Contains("PROJFILE:OK"))
                        _checkingState = FileValidation.OK;
                    if (message.Contains("CFGFILE:ERR") || message.Contains("CMPLTFILE:ERR") || message.Contains("PROJFILE:ERR"))
                        _checkingState = FileValidation.ERROR;
                    if (message.Contains("FWFILE:OK"))
                        _checkingState = FileValidation.OK;
                    if (message.Contains("FWFILE:ERR"))
                        _checkingState = FileValidation.ERROR;
                    if (message.Contains("RECVPROJ:OK") || message.Contains("RECVCMPLT:OK") || message.Contains("RECVCFG:OK"))
                        _checkingState = FileValidation.OK;
                    break;
            }
        }

        /// <summary>
        /// A KEY= line counts only while AskAdminModeKey is waiting. PWD:OK and PWD:ERR count only
        /// while EnterAdminMode waits and no key request is pending.
        /// </summary>
        private void ManageAdminMessages(string message)
        {
            if (_isWaitingAdminKey == true)
            {
                if (message.Contains("KEY="))
                {
                    adminModeKey = message.Split('=')[1];
                    _isWaitingAdminKey = false;
                }
            }
            else
            {
                if (_isWaitingAdminOK == true)
                {
                    if (message.Contains("PWD:OK"))
                    {
                        _isAdminMode = true;
                        _isWaitingAdminOK = false;
                    }
                    else if (message.Contains("PWD:ERR"))
                    {
                        _isAdminMode = false;
                        _isWaitingAdminOK = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs only on a connected link. The value is the third ':' field with CR and LF trimmed,
        /// so "INFO:APPNAME:Demo\r" gives "Demo" and any text after a further ':' is dropped.
        /// </summary>
        private void ManageCompatibilityMessages(string message)
        {
            if (_isConnected == true)
            {
                if (message.Contains("APPNAME"))
                {
                    if (message.Contains("INFO:APPNAME:"))
                    {
                        appName = message.Split(':')[2];
                        appName = appName.Trim('\r');
                        appName = appName.Trim('\n');

                    }
                }
                if (message.Contains("APPLIC"))
                {
                    if (AppNameReceived != null)
                    {
                        if (message.Contains("INFO:APPLIC:"))
                        {

                            List<string> appNameAndVersion = new List<string>();
                            // appName is static and may still be null if no APPNAME line has come
                            // since start-up. In that case the list holds null and the version.
                            appNameAndVersion.Add(appName);

                            string applcVersion = message.Split(':')[2];
                            applcVersion = applcVersion.Trim('\r');
                            applcVersion = applcVersion.Trim('\n');
                            appNameAndVersion.Add(applcVersion);
                            AppNameReceived.Invoke(appNameAndVersion, new EventArgs());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Every cycle it checks that the TCP state is Established, trying up to four times 1 s
        /// apart. If it is still not, it raises ConnectionLoss and ends; otherwise it waits about 8
        /// s and checks again. Checks are skipped while data is being received.
        /// </summary>
        private void MonitorTCPClient()
        {

            try
            {
                while (_isConnected && !_stopMonitor)
                {
                    if (!_isReadyToReceiveData && !_isReceivingData)
                    {
                        if (tcpClient == null)
                        {
                            break;
                        }
                        string errorMessage = "";
                        int retryState = 0;
                        while (TcpExtensionMethods.GetState(tcpClient, out errorMessage) != TcpState.Established && retryState < 4)
                        {
                            retryState++;
                            Thread.Sleep(1000);
                        }
                        if (retryState >= 4)
                        {
                            // If Disconnect cleared the link during the retries, the thread ends
                            // without reporting a loss.
                            if (!_isConnected)
                            {
                                break;
                            }
                            ConnectionLoss.Invoke("", new EventArgs());
                            break;
                        }
                        // 160 steps of 50 ms make 8000 ms. The short steps let Disconnect stop the
                        // thread within about 50 ms.
                        int _timeLapse = 0; // We count 8 seconds approx.
                        while (_isConnected && !_stopMonitor && (_timeLapse < 160))
                        {
                            _timeLapse++;
                            Thread.Sleep(50);
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
        }

        /// <summary>
        /// Unlike the TCP monitor, its three IsConnected tries run back to back with no pause. A
        /// failed check clears _isConnected before raising ConnectionLoss. The thread is not marked
        /// background, so it keeps the process alive while it loops.
        /// </summary>
        private void MonitorSerialClient()
        {
            while (_isConnected && !_stopMonitor)
            {
                if (serialListener == null)
                    break;
                int retryState = 0;
                while (!serialListener.IsConnected() && retryState < 3)
                {
                    retryState++;
                }
                if (retryState >= 3)
                {
                    _isConnected = false;
                    ConnectionLoss.Invoke("", new EventArgs());
                    break;
                }
                int _timeLapse = 0; // We count 160*50 miliseconds approx.
                while (_isConnected && !_stopMonitor && (_timeLapse < 160))
                {
                    _timeLapse++;
                    Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// These thread references are kept so later calls can check, abort or join them:
        /// ForceStopTransfering aborts the send threads, Disconnect joins the keep-alive thread and
        /// ExitAdminMode joins the admin thread.
        /// </summary>
        Thread _tcpMonitor;
        Thread _serialMonitor;
        Thread _sendingComplete;
        Thread _keepAliveMonitor;
        Thread _sendingFirm;
        public Thread adminModeMonitor = null;
        /// <summary>
        /// Runs on the thread started by EnterAdminMode and sends PWDKEEPALIVE at once. The flag is
        /// checked before each send, so when ExitAdminMode or a PWD:ERR reply clears it, the loop
        /// ends without sending again.
        /// </summary>
        private void MonitorAdminMode()
        {
            try
            {
                while (_isAdminMode == true)
                {

                    SendString("PWDKEEPALIVE");
                    int waitedSeconds = 0;
                    // The counter counts seconds. It waits 120 × 1 s = 120 s
                    // between PWDKEEPALIVE messages and ends within about 1 s after admin mode is
                    // left.
                    while ((_isAdminMode == true) && (waitedSeconds < MILISECONDS_KEEPALIVE_ADMIN / 1000))// Here we assure that the ack has always arrived. 120 seconds.
                    {
                        waitedSeconds++;
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception ex)
            {
                LogThisException(ex);
            }
        }

        /// <summary>
        /// Runs until the link drops or a stop is requested. The first pass only waits, so the
        /// first SendSponsStatus comes about 80 s after start. SendSponsStatus is invoked without a
        /// null check; if it throws, the exception is logged and the thread ends.
        /// </summary>
        private void MonitorKeepAlive()
        {
            try
            {
                bool first = true;

                while (_isConnected == true && !_stopKeepAlive)
                {
                    if (_isConnected && !_stopKeepAlive && !first)
                        SendSponsStatus(Thread.CurrentThread.ManagedThreadId, new EventArgs());
                    first = false;
                    int _timeLapse = 0; // We count 80 seconds approx.
                    // 80 / 1.6 = 50 steps of 1600 ms, which makes the 80 s cycle. The coarse step
                    // means a stop can take up to 1.6 s to be seen.
                    while ((_timeLapse < 80 / 1.6) && (_stopKeepAlive == false) && (_isConnected))
                    {
                        Thread.Sleep(1600);
                        _timeLapse++;
                    }
                    if (_stopKeepAlive && !_isConnected)
                        break;
                }
                // Leaves the stop flag cleared on exit, so a later StartKeepAlive starts from the
                // same state that DisableFlags sets.
                _stopKeepAlive = false;
            }
            catch (Exception ex)
            {
                LogThisException(ex);
            }
        }

        /// <summary>
        /// Returns at once and reports through XBLSentOK or XBLSentNOK. is1k selects 1K XModem
        /// blocks instead of 128-byte blocks.
        /// </summary>
        public void SendXBLFile(byte[] fileBytes, bool is1k = true)
        {
            Thread sendXBLThread = new Thread(() => SendXBL(fileBytes, is1k));
            sendXBLThread.Start();
        }

        private void SendXBL(byte[] fileBytes, bool is1k = true)
        {
            // When not connected, this and the other Send* methods return before StartSendProcess,
            // so no NOK event is raised for that case.
            if (!_isConnected)
                return;
            string fileString = "SENDCFG";
            StartSendProcess(fileString, fileBytes, IncrementSendData, XBLSentOK, XBLSentNOK, MILISECONDS_TOUT_FILEOK, is1k);
        }

        private void SendPROJ(byte[] zipBytes, string fileName, string comments, int length)
        {
            if (!_isConnected)
                return;
            // With the default -1 the announced length is zipBytes.Length. Otherwise the caller's
            // value is sent, while the whole array is still transferred.
            int iLength = length == -1 ? zipBytes.Length : length;
            // Fields are comma-separated, so fileName and comments are URL encoded as for SENDCMPLT;
            // a comma inside them would otherwise shift the fields the device reads.
            string fileString = "SENDPROJ," + WebUtility.UrlEncode(fileName) + "," + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "," + WebUtility.UrlEncode(comments) + "," + iLength.ToString();

            StartSendProcess(fileString, zipBytes, IncrementSendData, ProjectSentOK, ProjectSentNOK, MILISECONDS_TOUT_FILEOK);
        }

        private void SendComplete(byte[] bytes, string fileName, string comments, int zipLength)
        {

            if (!_isConnected)
                return;
            // The fields are command, file name, the local time as dd/MM/yyyy HH:mm:ss, comments
            // and the zip length, separated by commas. The name and comments are sent as given.
            string fileString = "SENDCMPLT," + fileName + "," + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "," + comments + "," + zipLength.ToString();

            StartSendProcess(fileString, bytes, IncrementSendData, CompleteSentOK, CompleteSentNOK, MILISECONDS_TOUT_FILEOK);
        }

        private void SendFW(byte[] bytes)
        {
            if (!_isConnected)
                return;

            // The command carries only the image length, so a 65536-byte image sends
            // "SENDFW,65536".
            string fileString = "SENDFW," + bytes.Length.ToString();
            StartSendProcess(fileString, bytes, IncrementSendFirmware, FirmwareSentOK, FirmwareSentNOK, MILISECONDS_TOUT_FWOK);
        }


        /// <summary>
        /// Runs in three steps on the calling worker thread. It sends the command and waits up to
        /// 10 s for the READY line that ManageSendReceiveMessages turns into _isReadyToSendData. It
        /// then sends the bytes by XModem, and waits for an OK or ERR line. The result is reported
        /// once through SentOK or SentNOK.
        /// </summary>
        private void StartSendProcess(string fileString, byte[] bytes, EventHandler UpdateProgressBar, EventHandler SentOK, EventHandler SentNOK, int checkTimeout = MILISECONDS_TOUT_FILEOK, bool use1k = true)
        {
            if (!_isConnected)
            {
                SentNOK.Invoke(DataSentError.NotConnected, new EventArgs());
                return;
            }
            JalvirixLog.WriteMessage("Sending string: " + fileString);
            SendString(fileString, true);
            int waitSteps = 0;
            while (!_isReadyToSendData && waitSteps < 100)
            {
                waitSteps++;
                System.Threading.Thread.Sleep(100);
            }
            if (!_isReadyToSendData)
            {
                JalvirixLog.WriteMessage("READY not received");
                SentNOK.Invoke(DataSentError.ReadyMessageNotReceived, new EventArgs());
                return;
            }
            // Marking the send before the transfer makes IsTransfering true, so the TCP worker and
            // the serial line parser stop reading bytes that XModem needs. Clearing the ready flag
            // means the next transfer has to wait for a new READY.
            _isSendingData = true;
            _isReadyToSendData = false;

            XmodemResult transmissionError;
            int packetsSent = SendDataToDevice(bytes, UpdateProgressBar, out transmissionError, use1k);
            _isSendingData = false;
            _checkingState = FileValidation.IDLE;
            if (packetsSent < 0)
            {
                SentNOK.Invoke(DataSentError.XModemTransferError, new EventArgs());
                return;
            }

            // waitSteps carries on from the READY wait, so both waits together are capped at
            // checkTimeout / 100 steps. For a 30000 ms timeout with READY after 12 steps, the OK
            // wait gets at most 288 steps, about 28.8 s.
            _checkingState = FileValidation.WAITING;
            while ((_checkingState == FileValidation.WAITING) && (waitSteps < (checkTimeout / 100)))
            {
                waitSteps++;
                System.Threading.Thread.Sleep(100);
            }

            switch (_checkingState)
            {
                // A timeout and an ERR reply both report ReconnectMessageNotReceived.
                case FileValidation.WAITING:
                    {
                        SentNOK.Invoke(DataSentError.ReconnectMessageNotReceived, new EventArgs());
                        break;
                    }
                case FileValidation.ERROR:
                    {
                        SentNOK.Invoke(DataSentError.ReconnectMessageNotReceived, new EventArgs());
                        break;
                    }
                case FileValidation.OK:
                    {
                        SentOK.Invoke(null, new EventArgs());
                        break;
                    }
            }
            // Going back to IDLE makes a late OK or ERR line leave the state unchanged until the
            // next transfer.
            _checkingState = FileValidation.IDLE;

        }

        /// <summary>
        /// Returns the packet count from XmodemTransmit, or -1 when XModem cannot be created or the
        /// transmit throws. Progress adds 1024 per PacketSent whatever use1k is; after a good
        /// transfer a last event reports the exact length. For example, three packets for 2500
        /// bytes report 1024, 2048, 3072, then 2500.
        /// </summary>
        private int SendDataToDevice(byte[] bytesToSend, EventHandler UpdateProgressBar, out XmodemResult transmissionError, bool use1k = true)
        {
            EventHandler handler = UpdateProgressBar;
            transmissionError = XmodemResult.OK;
            // Create a new object for XModem transfer protocol on communication channel 
            XModem.XModem objXModem = null;
            int packetsSent = 0;

            try
            {
                // Create a new object for XModem transfer protocol on communication channel 
                objXModem = _connectionMode == ConnMode.Serial ? new XModem.XModem(serialListener) : new XModem.XModem(telnetstream, tcpStreamReader, tcpClient);
            }
            catch (Exception)
            {
                JalvirixLog.WriteMessage("Unable to initialize XMODEM");
                transmissionError = XmodemResult.ERROR_INITIALIZE;
                return -1;
            }
            if (objXModem != null)
            {
                int numBytesTransmited = 0;
                objXModem.PacketSent += new EventHandler((_sender, _args) =>
                {
                    // Update the progress bar - "Transmit" 
                    numBytesTransmited += 1024;
                    handler.Invoke(numBytesTransmited, new EventArgs());
                });

                // The TCP worker clears _isTelnetReading once it sees IsTransfering, so this waits
                // in 200 ms steps until it has left its read loop. On a serial link the flag stays
                // false and there is no wait.
                while (_isTelnetReading)
                    System.Threading.Thread.Sleep(200);

                try
                {
                    packetsSent = objXModem.XmodemTransmit(bytesToSend, bytesToSend.Length, use1k, out transmissionError);
                }
                catch (Exception)
                {
                    transmissionError = XmodemResult.ERROR_TRANSMISSION;
                    packetsSent = -1;
                }
                if (packetsSent > -1)
                {
                    handler.Invoke(bytesToSend.Length, new EventArgs());
                }
            }
            _isSendingData = false;
            return packetsSent;
        }

        /// <summary>
        /// Checks whether the application name of the JalvirixBox is the TestByShell or a real application.
        /// </summary>
        /// <returns></returns>
        public bool IsTestByShell(string deviceAppName)
        {
            // Only a serial link can be the test application; over TCP the result is false. A null
            // name throws inside the try, which is logged and returns false.
            try
            {
                if (_connectionMode == ConnMode.Serial)
                {
                    if (deviceAppName.ToUpper().Contains(APPNAME_TESTBYSHELL))
                        return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogThisException(ex);
                return false;
            }
        }

        /// <summary>
        /// Sends the "RECVPROJ" command, waits for the response and receives the PROJ file using XMODEM
        /// </summary>
        /// <returns></returns>
        private void ReceivePROJ()
        {
            // Each of the three receive wrappers pairs a device command with its OK and NOK events
            // and runs on the thread started by the matching Receive*File method.
            ReceiveDataFromDevice("RECVPROJ", ProjectReceivedOK, ProjectReceivedNOK);

        }

        /// <summary>
        /// Sends the "RECVCFG" command, waits for the response and receives the config file using XMODEM
        /// </summary>
        /// <returns></returns>
        private void ReceiveCFG()
        {
            // RECVCFG results are reported through the XBL events.
            ReceiveDataFromDevice("RECVCFG", XBLReceivedOK, XBLReceivedNOK);
        }

        /// <summary>
        /// Sends the "RECVCMPLT" command, waits for the response and receives the complete file using XMODEM
        /// </summary>
        /// <returns></returns>
        private void ReceiveCMPLT()
        {
            ReceiveDataFromDevice("RECVCMPLT", CompleteReceivedOK, CompleteReceivedNOK);
        }

        /// <summary>
        /// It asks for the file, waits up to 2 s for a RECV*:READY line with a positive size,
        /// receives the data by XModem, then waits up to 10 s for RECV*:OK. Each failure raises
        /// ReceiveNOK with its own DataReceptionError and returns.
        /// </summary>
        private void ReceiveDataFromDevice(string receptionString, EventHandler ReceiveOK, EventHandler ReceiveNOK)
        {
            if (!_isConnected)
            {
                if (ReceiveNOK != null)
                    ReceiveNOK.Invoke(DataReceptionError.NotConnected, new EventArgs());
                return;
            }

            //  Clear flag
            _isReadyToReceiveData = false;
            // Resetting both flags before the command makes only replies to this request count. An
            // INVALID reply then clears the validity flag.
            _isValidReceiveProject = true;
            SendString(receptionString, true);
            int iCount;
            for (iCount = 0; (_isReadyToReceiveData == false) && (iCount < 20); iCount++)
                System.Threading.Thread.Sleep(100);
            // The size is copied once READY has arrived, because totalReceptionBytes is public and
            // a later READY line would change it.
            int expectedBytes = totalReceptionBytes;
            if ((_isReadyToReceiveData == false) || (expectedBytes <= 0))
            {
                if (ReceiveNOK != null)
                {
                    if (_isValidReceiveProject == false)
                        ReceiveNOK.Invoke(DataReceptionError.ReceivedActualProject, new EventArgs());
                    else
                        ReceiveNOK.Invoke(DataReceptionError.NoReadyFromDevice, new EventArgs());
                }
                return;
            }
            //  SEND RECEIVE COMMAND
            _isReceivingData = true;
            _isReadyToReceiveData = false;
            System.Threading.Thread.Sleep(1000);
            byte[] recvFile = ReceiveDataFromDevice(expectedBytes);
            _isReceivingData = false;
            // A missing or short result counts as InvalidDataToReceive; only a result of at least
            // the announced size goes on to the OK wait.
            if ((recvFile == null) || (recvFile.Length == 0) || (recvFile.Length < expectedBytes))
            {
                if (ReceiveNOK != null)
                {
                    ReceiveNOK.Invoke(DataReceptionError.InvalidDataToReceive, new EventArgs());
                }
                return;
            }
            _checkingState = FileValidation.WAITING;
            int waitSteps = 0;
            // 100 steps of 100 ms give the device up to 10 s to send RECVPROJ:OK, RECVCMPLT:OK or
            // RECVCFG:OK.
            while ((_checkingState == FileValidation.WAITING) && (waitSteps < 100))
            {
                waitSteps++;
                System.Threading.Thread.Sleep(100);
            }

            switch (_checkingState)
            {
                case FileValidation.WAITING:
                    {
                        if (ReceiveNOK != null)
                            ReceiveNOK.Invoke(DataReceptionError.NoOkFromDevice, new EventArgs());
                        break;
                    }
                case FileValidation.ERROR:
                    {
                        if (ReceiveNOK != null)
                            ReceiveNOK.Invoke(DataReceptionError.NoOkFromDevice, new EventArgs());
                        break;
                    }
                case FileValidation.OK:
                    {
                        // XModem fills the last block with padding, so the data can be longer than
                        // the announced size. For example, 2500 bytes arrive as three 1K blocks,
                        // 3072 bytes, and the first 2500 are handed on.
                        byte[] shortRecvProject = new byte[expectedBytes];
                        Buffer.BlockCopy(recvFile, 0, shortRecvProject, 0, expectedBytes);
                        if (ReceiveOK != null)
                            ReceiveOK.Invoke(shortRecvProject, new EventArgs());

                        break;
                    }
            }
            // Going back to IDLE makes later OK lines leave the state unchanged until the next
            // transfer.
            _checkingState = FileValidation.IDLE;
        }

        /// <summary>
        /// The TCP worker, the serial parser and SendDataToDevice use this to leave the link to
        /// XModem while data moves.
        /// </summary>
        public bool IsTransfering()
        {
            if (_isReceivingData || _isSendingData)
                return true;
            return false;
        }

        /// <summary>
        /// While sending, only the firmware and complete-file threads can be aborted, because the
        /// project and XBL send threads are not stored. While receiving, the whole link is closed
        /// instead.
        /// </summary>
        public void ForceStopTransfering()
        {
            if (_isSendingData)
            {
                if ((_sendingFirm != null) && (_sendingFirm.IsAlive))
                    _sendingFirm.Abort();
                if ((_sendingComplete != null) && (_sendingComplete.IsAlive))
                    _sendingComplete.Abort();
            }
            else
            if (_isReceivingData == true)
                Disconnect();
        }
        /// <summary>
        /// This method allows the reception of data using a bytearray to hold the incoming information
        /// </summary>
        /// <param name="totalBytesForReceive">Expected amount of bytes to received (this is needed to instanciate an array and needs to be specific)</param>
        /// <returns></returns>
        private byte[] ReceiveDataFromDevice(int totalBytesForReceive)
        {
            // Progress events carry "received;total", adding 1024 per PacketReceived, so a
            // 5120-byte file reports "1024;5120" up to "5120;5120".
            EventArgs e = new EventArgs();
            XModem.XModem xm = null;
            EventHandler handler = IncrementReceiveData;
            int bytesReceived = 0;
            byte[] receivedFile = null;
            Exception exceptionHappened = null;
            try
            {
                if (_connectionMode == ConnMode.Serial)
                {
                    // Unhooks the line parser so it cannot consume XMODEM packets. It is hooked
                    // back on after the receive, whether or not it threw.
                    serialListener.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(ReceiveCallbackSerial);
                    // With the line parser unhooked, XModem reads the port directly and no packet
                    // bytes reach ReceiveCallbackSerial.
                    xm = new XModem.XModem(serialListener);
                }
                else
                    xm = new XModem.XModem(telnetstream, tcpStreamReader, tcpClient);
            }
            catch (Exception ex)
            {
                exceptionHappened = ex;
            }

            if (exceptionHappened == null && (xm != null))
            {
                //  Add PacketReceived handler
                xm.PacketReceived += new EventHandler((_sender, _args) =>
                {
                    // Update the progress bar 
                    bytesReceived += 1024;
                    handler.Invoke(String.Format("{0};{1}", bytesReceived.ToString(), totalBytesForReceive), e);
                });

                // On TCP it waits in 100 ms steps for the reader worker to leave its read loop,
                // which it does once IsTransfering is true.
                while (_isTelnetReading)
                    System.Threading.Thread.Sleep(100);

                try
                {
                    //  Start receiving using 1K packages.
                    receivedFile = xm.XModemReceive(true, totalBytesForReceive);
                }
                catch (Exception ex)
                {
                    exceptionHappened = ex;
                    receivedFile = null;
                }

                if (_connectionMode == ConnMode.Serial)
                    serialListener.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(ReceiveCallbackSerial);

                if (exceptionHappened != null)
                {
                    LogThisException(exceptionHappened);
                }
            }
            else if (exceptionHappened != null)
            {
                LogThisException(exceptionHappened);
            }
            return receivedFile;
        }

        /// <summary>
        /// True only while the shared client and reader exist and the reader still has a stream.
        /// Closing the reader clears its stream and makes this false.
        /// </summary>
        bool TelnetReaderAvailable() { return tcpClient != null && tcpStreamReader != null && tcpStreamReader.BaseStream != null; }
        /// <summary>
        /// Dereferences the reader without a null check, so callers test TelnetReaderAvailable
        /// first, as every use below does.
        /// </summary>
        bool CanReadTelnet() { return tcpStreamReader.BaseStream.CanRead; }
        void SetReaderTimeout()
        {
            if (TelnetReaderAvailable())
            {
                // Sets the timeout on the reader's underlying stream, the same NetworkStream that
                // BackgroundWorker_TCP_DoWork reads.
                tcpStreamReader.BaseStream.ReadTimeout = 1;
            }
        }

        /// <summary>
        /// Loops until cancelled. While a link is open and no transfer runs, it reads text in
        /// chunks, splits it into CR LF lines and passes each line to ReceiveCallbackTCP. Otherwise
        /// it sleeps 1 s and checks again.
        /// </summary>
        private void BackgroundWorker_TCP_DoWork(object sender, DoWorkEventArgs e)
        {
            // Proceed DoWork method.
            BackgroundWorker worker = (BackgroundWorker)sender;
            while (!worker.CancellationPending)
            {
                if (TelnetReaderAvailable() && !IsTransfering())
                {
                    _isTelnetReading = false;
                    SetReaderTimeout();
                    try
                    {
                        if (TelnetReaderAvailable() && CanReadTelnet() && !IsTransfering())
                        {
                            string receivedString = null;
                            string remainingString = null;
                            while (TelnetReaderAvailable() && CanReadTelnet() && !IsTransfering() && !worker.CancellationPending)
                            {
                                receivedString = null;
                                if (!string.IsNullOrEmpty(remainingString))
                                {
                                    receivedString = remainingString;
                                    remainingString = null;
                                }
                                byte[] bytesFrom = new Byte[16384];
                                int bytesRead = 0;
                                // The flag is set while reads are under way, so SendDataToDevice
                                // and ReceiveDataFromDevice wait before XModem uses the stream.
                                _isTelnetReading = true;
                                do
                                {
                                    if (!IsTransfering())
                                    {
                                        bytesFrom = new Byte[MILISECONDS_KEEPALIVE];
                                        telnetstream.ReadTimeout = 1000;
                                        // Read blocks for up to 1000 ms. A timeout throws, which
                                        // the general catch below turns into a 100 ms pause before
                                        // reading again.
                                        bytesRead = telnetstream.Read(bytesFrom, 0, MILISECONDS_KEEPALIVE);
                                        // Each read uses a new zeroed buffer and the whole buffer
                                        // is decoded, so trimming '\0' removes the unread part
                                        // past bytesRead.
                                        receivedString += System.Text.Encoding.ASCII.GetString(bytesFrom).Trim('\0');
                                    }
                                }
                                while (bytesRead == MILISECONDS_KEEPALIVE && !IsTransfering() && !worker.CancellationPending);

                                if (!string.IsNullOrEmpty(receivedString))
                                {
                                    // A trailing part without CR LF is kept for the next read. For
                                    // example, "A\r\nB" handles "A" now and puts "B" in front of
                                    // the next chunk.
                                    string[] res = receivedString.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                                    if (res.Last() != "")
                                    {
                                        //  Get the last index.
                                        int lastIndex = res.Count();
                                        remainingString = res.ElementAt(lastIndex - 1);
                                        res[lastIndex - 1] = null;
                                    }
                                    foreach (string item in res)
                                    {
                                        if (!string.IsNullOrEmpty(item))
                                            ReceiveCallbackTCP(item);
                                    }
                                    receivedString = null;
                                }
                                Thread.Sleep(100);

                            }
                        }
                    }
                    catch (SocketException)
                    {
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(100);
                    }
                    _isTelnetReading = false;
                    Thread.Sleep(100);
                }
                else
                    Thread.Sleep(1000);

            }
        }

        public void StopFWTransmission()
        {
            if ((_sendingFirm != null) && (_sendingFirm.IsAlive))
                _sendingFirm.Abort();
        }


        /// <summary>
        /// Threaded function that receives a PROJ file from the JalvirixBox device
        /// </summary>
        public void ReceivePROJFile()
        {
            // The receive runs on its own STA thread and reports through ProjectReceivedOK or
            // ProjectReceivedNOK.
            Thread pThread = new Thread(() => ReceivePROJ());
            pThread.SetApartmentState(ApartmentState.STA);
            pThread.Start();
        }

        /// <summary>
        /// Threaded function that receives a Complete file from the JalvirixBox device
        /// </summary>
        public void ReceiveCMPLTFile()
        {
            // Runs at highest priority, like SendProjectFile, and reports through the Complete
            // receive events.
            Thread pThread = new Thread(() => ReceiveCMPLT());
            pThread.SetApartmentState(ApartmentState.STA);
            pThread.Priority = ThreadPriority.Highest;
            pThread.Start();
        }

        /// <summary>
        /// Threaded function that receives a XBL file from the JalvirixBox device
        /// </summary>
        public void ReceiveCFGFile()
        {
            // The thread is named so it can be told apart when debugging, and reports through the
            // XBL receive events.
            Thread pThread = new Thread(() => ReceiveCFG());
            pThread.Name = "SelroTor.receivingCFG";
            pThread.Start();
        }

        /// <summary>
        /// Starts a thread to send a "keepalive" string asynchronously
        /// </summary>
        public void StartAdminModeThread()
        {
            // Called by EnterAdminMode after PWD:OK. It replaces the stored reference without
            // checking for a thread started earlier.
            adminModeMonitor = new Thread(MonitorAdminMode);
            adminModeMonitor.Name = "SelroTor.adminModeMonitor";
            adminModeMonitor.Start();
        }

        /// <summary>
        /// Updates the communication flags for the debug console
        /// </summary>
        /// <param name="message"></param>
        public void UpdateConsoleFlags(string message)
        {
            //  Update internal values
            if ((message.Contains("0:")) && (message.Contains("COMMS=1")))
            {
                // The checks run in order and the first match wins: "0:" selects internal and "1:"
                // external; COMMS=1 or COMMS=0 switches comms, and DEBUG=n sets a level. For
                // example, "1:DEBUG=3" sets externalDebugLevel to 3.
                internalCommsEnabled = true;
            }
            else
            {
                if ((message.Contains("0:")) && (message.Contains("COMMS=0")))
                {
                    internalCommsEnabled = false;
                }
                else
                {
                    if ((message.Contains("1:")) && (message.Contains("COMMS=1")))
                    {
                        externalCommsEnabled = true;
                    }
                    else
                    {
                        if ((message.Contains("1:")) && (message.Contains("COMMS=0")))
                        {
                            externalCommsEnabled = false;
                        }
                        else
                        {
                            if ((message.Contains("0:")) && (message.Contains("DEBUG")))
                            {
                                // A DEBUG line without '=' or with a non-numeric level throws
                                // here. The exception is not caught in this method and reaches the
                                // caller.
                                string levelText = message.Split('=')[1];
                                internalDebugLevel = Convert.ToInt32(levelText);
                            }
                            else
                            {
                                if ((message.Contains("1:")) && (message.Contains("DEBUG")))
                                {
                                    string levelText = message.Split('=')[1];
                                    externalDebugLevel = Convert.ToInt32(levelText);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any '1' anywhere in a COMMS line enables comms, so "COMMS=1" enables and "COMMS=0"
        /// disables. A DEBUG line sets the level from the text after its first '='.
        /// </summary>
        public void UpdateInternalFlags(string message)
        {
            if (message.Contains("COMMS"))
            {
                if (message.Contains("1"))
                    internalCommsEnabled = true;
                else
                    internalCommsEnabled = false;
            }
            else
            {
                if (message.Contains("DEBUG"))
                {
                    string levelText = message.Split('=')[1];
                    internalDebugLevel = Convert.ToInt32(levelText);
                }
            }
        }

        /// <summary>
        /// Same rules as UpdateInternalFlags, but it writes the external values.
        /// </summary>
        public void UpdateExternalFlags(string message)
        {
            if (message.Contains("COMMS"))
            {
                if (message.Contains("1"))
                    externalCommsEnabled = true;
                else
                    externalCommsEnabled = false;
            }
            else
            {
                if (message.Contains("DEBUG"))
                {
                    string levelText = message.Split('=')[1];
                    externalDebugLevel = Convert.ToInt32(levelText);
                }
            }
        }

        /// <summary>
        /// This method sets the flags to control the KeepAlive thread
        /// </summary>
        public void StartKeepAlive()
        {
            // Clearing the stop flag first lets a keep-alive thread that is still running carry on
            // instead of ending at its next check.
            _stopKeepAlive = false;
            // Starts a new monitor only if none exists or the existing one has ended. Within an
            // 80 s cycle the running thread is asleep, so it is reused.
            if (_keepAliveMonitor == null || !_keepAliveMonitor.IsAlive)
            {
                _keepAliveMonitor = new Thread(MonitorKeepAlive);
                _keepAliveMonitor.IsBackground = true;
                _keepAliveMonitor.Start();
            }
        }

        /// <summary>
        /// This method sets the flags to control the KeepAlive thread
        /// </summary>
        public void StopKeepAlive()
        {
            // The thread sees the flag after its current 1.6 s sleep. The 100 ms pause does not
            // wait for it to end, and MonitorKeepAlive clears the flag again as it exits.
            _stopKeepAlive = true;
            Thread.Sleep(100);
        }



        /// <summary>
        /// Meant to be the first part of the entry to administrative mode
        /// </summary>
        /// <returns></returns>

        //  Admin Mode

        public bool AskAdminModeKey()
        {
            // Clearing the key first means a key from an earlier request cannot count. It waits up
            // to 20 × 10 ms = 200 ms for the KEY= reply. On timeout the waiting flag stays set,
            // and while it is set ManageAdminMessages ignores PWD replies.
            adminModeKey = "";
            _isWaitingAdminKey = true;

            SendString("KEY?");
            for (int i = 0; (_isWaitingAdminKey == true) && (i < 20); i++)
                System.Threading.Thread.Sleep(10);
            if (_isWaitingAdminKey == true || string.IsNullOrEmpty(adminModeKey))
                return false;
            return true;

        }
        /// <summary>
        /// Sends the password to enter the administrative mode and, if accepted, starts the thread that keeps it alive.
        /// </summary>
        /// <returns></returns>
        /// <param name="pwdString"></param>
        public bool EnterAdminMode(string pwdString, out AdminModeResult res)
        {
            // Sends the password line as given and waits up to 20 × 100 ms = 2 s for PWD:OK or
            // PWD:ERR. Only OK, with a key already obtained, starts the admin keep-alive thread.
            if (!_isConnected)
            {
                res = AdminModeResult.NOT_CONNECTED;
                return false;
            }
            //  We reset var                        
            _isWaitingAdminOK = true;
            SendString(pwdString, true);
            int iCount;
            for (iCount = 0; (_isWaitingAdminOK == true) && (iCount < 20); iCount++)
                System.Threading.Thread.Sleep(100);
            if (_isWaitingAdminOK == true)
            {
                res = AdminModeResult.NO_RESPONSE;
                return false;
            }
            // AskAdminModeKey must have succeeded first, and a PWD:ERR reply gives INVALID_PWD.
            if (string.IsNullOrEmpty(adminModeKey) || !_isAdminMode)
            {
                res = AdminModeResult.INVALID_PWD;
                return false;
            }

            res = AdminModeResult.OK;
            StartAdminModeThread();
            return true;

        }

        /// <summary>
        /// Exits the administrative mode
        /// </summary>
        /// <returns></returns>
        public bool ExitAdminMode(ref AdminModeResult res)
        {
            if (!_isConnected)
            {
                res = AdminModeResult.NOT_CONNECTED;
                return false;
            }

            // PWDOFF is sent without waiting for a reply. Clearing the flag ends the admin thread,
            // and Join waits up to about 1 s for its current sleep to finish.
            SendString("PWDOFF");
            _isAdminMode = false;
            if ((adminModeMonitor != null) && (adminModeMonitor.IsAlive))
                adminModeMonitor.Join();
            res = AdminModeResult.OK;
            return true;
        }
        /// <summary>
        /// Every caught exception that is reported goes out through this method. With no
        /// LogException subscriber the exception is dropped.
        /// </summary>
        private void LogThisException(Exception ex)
        {
            if (LogException != null)
                LogException.Invoke(ex, new EventArgs());
        }
    }
    #endregion

}
