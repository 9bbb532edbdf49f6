/*
 * Drives a BACnet exploration session over a text command link: it sends "1BC:CMD:..." strings
 * through a SelroTor connection and interprets the reply lines in DataReceived. Each operation
 * (bus scan, MS/TP slave scan, listening, object discovery, property read, media query) sets a
 * "starting" flag when its command is sent; an OK reply promotes it to an active flag, and END or
 * ERR replies clear it and raise the matching event. InitializeComms must run first, because only
 * it subscribes DataReceived and CommLossConnection to the connection. AskMedia and AskProperty
 * block the caller while polling a flag that DataReceived clears, so replies must be delivered on
 * a different thread from the caller.
 */
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace QuameTix
{
    public class BacComm
    {
        /// <summary>
        /// Pause in ListeningThread between re-sends of STARTLISTENING: 40000 ms is 40 seconds.
        /// </summary>
        private const int MILISECONDS_LISTENINGMODE = 40000;
        /// <summary>
        /// Total wait in AskProperty; with its 100 ms sleep this gives 10000 / 100 = 100 polling
        /// rounds.
        /// </summary>
        private const int TOUT_ASKPROPERTY = 10000;

        /// <summary>
        /// Connection used for every command; it may be null, and most senders check it and
        /// Connected first.
        /// </summary>
        private SelroTor _mComm;

        /// <summary>
        /// Sender passed to ScanFinished and DiscoverFinished; replaced by a new empty list each
        /// time the start of listening is acknowledged.
        /// </summary>
        private List<BACnetScannedDevice> _scannedDevs;

        /// <summary>
        /// Chooses which config fields StartScan sends; overwritten by a MEDIA reply while AskMedia
        /// waits.
        /// </summary>
        private BACnetExplorerMode _mode;
        /// <summary>
        /// Each operation uses a pair of flags: "_starting..." means the command was sent and no OK
        /// or ERR has come yet, and "_is..." means it was acknowledged and its result lines are
        /// being processed.
        /// </summary>
        private bool _isScanning;
        private bool _startingScan;
        private bool _isScanningMSTP;
        private bool _startingScanMSTP;
        private bool _isListening;
        private bool _startingListening;

        private bool _isDiscovering;
        private bool _startingDiscover;

        private bool _askMedia;

        /// <summary>
        /// Set by AskProperty and cleared by DataReceived on END or ERR; the three property fields
        /// below hold the request so a reply line can be matched against it.
        /// </summary>
        private bool askingProperty;
        private BACProperty propertyParam;
        private int propertyInstance, propertyObjID;
        private string propertyValue;

        private INTERNAL_PROTOCOLS _internalProtocol;

        private Thread _listeningThread;
        private bool _stopTimer;

        private Mutex _mutex = new Mutex();

        public event EventHandler ScanFinished;
        public event EventHandler ScanFailed;
        public event EventHandler ScannedDevice;

        public event EventHandler DiscoverFinished;
        public event EventHandler DiscoverFailed;
        public event EventHandler<MyEventArgs> DiscoveredObject;

        public BACnetExplorerMode ScanMode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;
            }
        }

        /// <summary>
        /// Write-only; read by EnableInternalTraffic and DisableInternalTraffic to build the
        /// command prefix.
        /// </summary>
        public INTERNAL_PROTOCOLS InternalProtocol {
            set
            {
                _internalProtocol = value;
            }
        }

        /// <summary>
        /// Only stores the connection and does not subscribe to its events, so no replies are
        /// handled until InitializeComms is called.
        /// </summary>
        public BacComm(SelroTor mComm)
        {
            _mComm = mComm;
        }
        /// <summary>
        /// Initialise the class
        /// </summary>
        internal void InitializeComms(SelroTor mComm)
        {
            // Detaches from the previous connection so it no longer feeds this object's flags.
            if (_mComm != null)
            {
                _mComm.NewCommMessage -= DataReceived;
                _mComm.ConnectionLoss -= CommLossConnection;
            }
            _mComm = mComm;
            if (_mComm != null)
            {
                // Removing before adding leaves exactly one subscription even when the same
                // connection is passed again, since removing a handler that is not attached does
                // nothing on a standard event.
                _mComm.NewCommMessage -= DataReceived;
                _mComm.ConnectionLoss -= CommLossConnection;
                _mComm.NewCommMessage += DataReceived;
                _mComm.ConnectionLoss += CommLossConnection;
            }
        }
        /// <summary>
        /// Initialise the class
        /// </summary>
        internal void InitializeComms()
        {
            // Re-attaches to the current connection without adding a second handler.
            if (_mComm != null)
            {
                _mComm.NewCommMessage -= DataReceived;
                _mComm.ConnectionLoss -= CommLossConnection;
                _mComm.NewCommMessage += DataReceived;
                _mComm.ConnectionLoss += CommLossConnection;
            }
        }
        /// <summary>
        /// Detaches only; the operation flags keep their values.
        /// </summary>
        internal void StopComms()
        {
            if (_mComm != null)
            {
                _mComm.NewCommMessage -= DataReceived;
                _mComm.ConnectionLoss -= CommLossConnection;
            }
        }

        /// <summary>
        /// Event received when data is available at the comms
        /// </summary>
        private void DataReceived(object s, EventArgs e)
        {
            // The sender's text is the raw message; it may hold several lines, and a trailing CRLF
            // yields an empty last entry that matches none of the checks.
            string[] lines = System.Text.RegularExpressions.Regex.Split(s.ToString(), "\r\n");

            foreach (string line in lines)
            {
                // Each line has its own try, so a malformed line is logged and the rest of the
                // message is still processed.
                try
                {
                    //Detect if scanning
                    if (_startingScan && line.Contains("1BC:CMD:OK"))
                    {
                        // Any "1BC:CMD:OK" line promotes every pending starting flag at once,
                        // because the scan, MS/TP scan, listening and discover checks below are
                        // independent; when a bus scan and a slave scan start together, one OK
                        // acknowledges both.
                        _isScanning = true;
                        _startingScan = false;
                    }
                    else if (_startingScan && line.Contains("1BC:CMD:ERR"))
                    {
                        _startingScan = false;
                        _isScanning = false;
                        // The failing line is passed as the sender.
                        ScanFailed(line, e);
                    }
                    //See if a device scan result
                    if (_isListening && line.Contains("CMD:BUSSCAN:DEVINST"))
                    {
                        // Device lines are reported only while listening is active, one
                        // ScannedDevice event per line.
                        BACnetScannedDevice scannedDevice = ParseScannedDevice(line, BACnetExplorerMode.IP);
                        ScannedDevice(scannedDevice, e);
                    }
                    if (_isListening && line.Contains("CMD:MSTPBUSSCAN:DEVINST"))
                    {
                        // Slave-scan results are tagged MSTP whatever _mode holds.
                        BACnetScannedDevice scannedDevice = ParseScannedDevice(line, BACnetExplorerMode.MSTP);
                        ScannedDevice(scannedDevice, e);
                    }
                    //See if the scan is finished
                    if (_isScanning && line.Contains("CMD:BUSSCAN:END"))
                    {
                        _isScanning = false;
                        _startingScan = false;
                        ScanFinished(_scannedDevs, e);
                    }
                    //See if MSTP-Slaves-Scan-Commands have been successfully responsed
                    if (_startingScanMSTP && line.Contains("1BC:CMD:OK"))
                    {
                        // Separate flags let the slave scan end on its own END line, independent
                        // of the instance scan.
                        _isScanningMSTP = true;
                        _startingScanMSTP = false;
                    }
                    else if (_startingScanMSTP && line.Contains("1BC:CMD:ERR"))
                    {
                        _startingScanMSTP = false;
                        _isScanningMSTP = false;
                        ScanFailed(line, e);
                    }
                    //See if MSTP-Slaves-Scan is completed
                    if (_isScanningMSTP && line.Contains("CMD:MSTPBUSSCAN:END"))
                    {
                        _isScanningMSTP = false;
                        _startingScanMSTP = false;
                        ScanFinished(_scannedDevs, e);
                    }
                    //See if Starting Listening OK
                    if (_startingListening && line.Contains("1BC:CMD:OK"))
                    {
                        // Listening becomes active only on the OK, which also starts the
                        // keep-alive thread.
                        _isListening = true;
                        _startingListening = false;

                        _scannedDevs = new List<BACnetScannedDevice>();

                        EnableListeningThread();
                    }

                    //see it the property is asked
                    if (askingProperty && line.Contains("CMD:DISCOVER:DEVINST"))
                    {
                        // Each DEVINST line clears propertyValue first, so the value left when END
                        // arrives comes from the last DEVINST line and is empty unless that line
                        // matched the request.
                        propertyValue = "";
                        string value;
                        if(GetPropertyValue(line, propertyParam, propertyInstance, propertyObjID, out value))
                        {
                            propertyValue = value;
                        }
                    }
                    else if (askingProperty && line.Contains("CMD:DISCOVER:END"))
                    {
                        // Clearing the flag ends the polling loop in AskProperty.
                        askingProperty = false;
                    }
                    else if (askingProperty && line.Contains("CMD:ERR"))
                    {
                        // Matches "1BC:CMD:ERR" as well, since that line contains "CMD:ERR".
                        askingProperty = false;
                    }

                    //discovering mode (discover objects)
                    if (_startingDiscover && line.Contains("1BC:CMD:OK"))
                    {
                        _isDiscovering = true;
                        _startingDiscover = false;
                    }
                    else if (_startingDiscover && line.Contains("1BC:CMD:ERR"))
                    {
                        _startingDiscover = false;
                        _isDiscovering = false;
                        DiscoverFailed(line, e);
                    }
                    // The same DEVINST line serves both the property read above and discovery
                    // here; if both are active, both handle it.
                    if (_isDiscovering && line.Contains("CMD:DISCOVER:DEVINST"))
                    {
                        int devIndex;
                        // devIndex is the device instance from the reply, passed to listeners in
                        // MyEventArgs.
                        BACNetClientObject bacObject = ParseDiscoveredObject(line, out devIndex);
                        DiscoveredObject(bacObject, new MyEventArgs(devIndex));
                    }
                    if (_isDiscovering && line.Contains("CMD:DISCOVER:END"))
                    {
                        // Waits 500 ms before clearing the flags and reporting the finish,
                        // blocking whatever thread delivers the data.
                        Thread.Sleep(500);
                        _isDiscovering = false;
                        _startingDiscover = false;
                        DiscoverFinished(_scannedDevs, e);
                    }

                    //scan mode
                    if (_askMedia && line.Contains("CMD:MEDIA"))
                    {
                        // The whole line is searched, so any MEDIA line containing "IP" anywhere
                        // selects IP and every other MEDIA line selects MSTP.
                        if (line.Contains("IP"))
                        {
                            _mode = BACnetExplorerMode.IP;
                        }
                        else
                        {
                            _mode = BACnetExplorerMode.MSTP;
                        }
                        _askMedia = false;
                    }
                    else if (_askMedia && line.Contains("CMD:ERR"))
                    {
                        // On an error reply the mode defaults to IP.
                        _mode = BACnetExplorerMode.IP;
                        _askMedia = false;
                    }
                }
                catch (Exception ex)
                {
                    JalvirixLog.WriteError(ex);
                }
            }
        }

        internal bool IsScanning()
        {
            // Counts a scan as running from the moment its command is sent, not only after the OK.
            if (_isScanning || _startingScan || _isScanningMSTP || _startingScanMSTP)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void CommLossConnection(object sender, EventArgs e)
        {
            string message = sender.ToString();
            if (_mComm != null)
            {
                // On connection loss the connection is closed; operation flags are left as they
                // are.
                _mComm.Disconnect();
            }
        }
        public bool StartScan(BACNetExplorerConfig config)
        {
            // Returns false only when there is no connection; true means the commands were sent,
            // and success or failure arrives later through the scan events.
            if (_mComm == null || !_mComm.Connected)
            {
                return false;
            }

            if (IsScanning())
            {
                // Any scan already running or pending is stopped and its flags cleared before new
                // commands are sent.
                StopScan();
            }

            switch (_mode)
            {
                case BACnetExplorerMode.IP:
                    // Fields are start instance, end instance, step, iterations and timeout; for
                    // example 1, 100, 1, 2, 3000 gives "1BC:CMD:BUSSCAN,1,100,1,2,3000".
                    _mComm.SendString("1BC:CMD:BUSSCAN," + config.ipStartInstance + "," + config.ipEndInstance + "," + config.ipStep + "," + config.iterations + "," + config.ipTout, true);
                    _startingScan = true;
                    if (config.ipScanMSTPSlaves)
                    {
                        // Slave scan fields are start MAC, end MAC, network number and timeout.
                        _mComm.SendString("1BC:CMD:MSTPBUSSCAN," + config.ipSlavesStartMAC + "," + config.ipSlavesEndMAC + "," + config.ipMSTPnetNumber + "," + config.ipSlavesTout, true);
                        _startingScanMSTP = true;
                    }
                    break;
                case BACnetExplorerMode.MSTP:
                    _mComm.SendString("1BC:CMD:BUSSCAN," + config.mstpStartInstance + "," + config.mstpEndInstance + "," + config.mstpStep + "," + config.iterations + "," + config.mstpTout, true);
                    _startingScan = true;
                    if (config.mstpEnableSlaves)
                    {
                        // In MS/TP mode the network number field is always 0.
                        _mComm.SendString("1BC:CMD:MSTPBUSSCAN," + config.mstpSlavesStartMAC + "," + config.mstpSlavesEndMAC + ",0," + config.mstpSlavesTout, true);
                        _startingScanMSTP = true;
                    }
                    break;
                // Any other mode sends nothing, yet the method still returns true.
                default:
                    break;
            }
            return true;
        }

        internal void StopScan()
        {

            // Stop commands go out only for acknowledged scans; pending ones just have their flags
            // cleared by InitializeFlags, which also clears the discover flags.
            if (_isScanning)
            {
                _mComm.SendString("1BC:CMD:STOPBUSSCAN", true);
            }
            if (_isScanningMSTP)
            {
                _mComm.SendString("1BC:CMD:STOPMSTPBUSSCAN", true);
            }
            InitializeFlags();
        }

        /// <summary>
        /// Listening is only requested here; it becomes active when DataReceived sees the OK.
        /// </summary>
        public bool StartListening()
        {
            if (_mComm == null || !_mComm.Connected)
            {
                return false;
            }

            _mComm.SendString("1BC:CMD:STARTLISTENING", true);
            _startingListening = true;
            return true;
        }

        /// <summary>
        /// Ask the scanning mode configured in the device
        /// </summary>
        public bool AskMedia(out BACnetExplorerMode scanMode)
        {
            // IP is returned when there is no connection.
            scanMode = BACnetExplorerMode.IP;
            if (_mComm == null || !_mComm.Connected)
            {
                return false;
            }

            _askMedia = true;
            _mComm.SendString("1BC:CMD:MEDIA?", true);
            int i = 0;
            // Waits at most 20 × 100 ms = 2 s; on timeout it still returns true with whatever
            // _mode held, and _askMedia stays set, so a later MEDIA line still updates _mode.
            for (; _askMedia && (i < 20); i++)
            {
                Thread.Sleep(100);
            }
            scanMode = _mode;
            return true;
        }
        internal void StopListening()
        {
            _mComm.SendString("1BC:CMD:STOPLISTENING", true);
            // Listening stops at once, but the thread only sees the stop flag after its current
            // sleep, up to 40 s later.
            _isListening = false;

            DisableListeningThread();
        }
        
        /// <summary>
        /// Start the discovering of the selected device
        /// </summary>
        public bool StartDiscoverDevice(int devInstance, string macAddress, int netNumber)
        {
            if (_mComm == null || !_mComm.Connected)
            {
                return false;
            }
            // The "D" form asks for the device's objects by instance, MAC address and network
            // number; results arrive as DISCOVER lines.
            _mComm.SendString("1BC:CMD:DISCOVER,D," + devInstance + "," + macAddress + "," + netNumber, true);
            _startingDiscover = true;
            return true;
        }

        /// <summary>
        /// Parses a string with a discovered BACnet device from the BACnet bus
        /// </summary>
        private BACnetScannedDevice ParseScannedDevice(string line, BACnetExplorerMode mode)
        {
            // Fields are read by position after splitting on ':' (index 3 instance, 4 MAC, 5
            // network number, 6 vendor), each through JalvirixUtils.ParseParameter; a shorter line
            // throws, and DataReceived's handler logs it.
            string[] words = line.Split(':');

            BACnetScannedDevice scannedDevice = new BACnetScannedDevice()
            {
                devInstance = Convert.ToInt32(JalvirixUtils.ParseParameter(words[3])),
                macAddress = JalvirixUtils.ParseParameter(words[4]),
                netNumber = Convert.ToInt32(JalvirixUtils.ParseParameter(words[5])),
                vendor = JalvirixUtils.ParseParameter(words[6]),
                name = "",
                enabled = true,
                objects = new List<BACNetClientObject>(),
                mode = mode
            };
            return scannedDevice;
        }
        /// <summary>
        /// Parses a string with a discovered object from a BACnet device
        /// </summary>
        private BACNetClientObject ParseDiscoveredObject(string line, out int devIndex)
        {
            // On any parse error a message box is shown, devIndex is 0 and an empty object is
            // returned, so DataReceived still raises DiscoveredObject.
            try
            {
                string[] words = line.Split(':');
                BACNetClientObject discoveredObj = new BACNetClientObject();

                devIndex = Convert.ToInt32(JalvirixUtils.ParseParameter(words[3]));
                // The object ID arrives in hex; instance and type are both derived from it.
                discoveredObj.objectID = Convert.ToInt32(JalvirixUtils.ParseParameter(words[4]), 16);
                discoveredObj.bacInstance = JalvirixBACnet.GetDeviceInstanceFromObjectID(discoveredObj.objectID);
                discoveredObj.typeIndex = (BACNetType)JalvirixBACnet.GetTypeIndexFromObjectID(discoveredObj.objectID);
                discoveredObj.description = "";
                discoveredObj.active = true;

                return discoveredObj;
            }
            catch (Exception ex)
            {
                devIndex = 0;
                MessageBox.Show(ex.Message);
                return new BACNetClientObject();
            }
        }

        internal bool IsWaitingInfo()
        {
            // True from the moment a discover command is sent until its END or ERR.
            if (_isDiscovering || _startingDiscover)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Puts all the flags to the initial status
        /// </summary>
        internal void InitializeFlags()
        {
            // Listening, media and property-read flags are not touched.
            _isDiscovering = false;
            _startingDiscover = false;
            _isScanning = false;
            _startingScan = false;
            _isScanningMSTP = false;
            _startingScanMSTP = false;
        }

        /// <summary>
        /// Set internal traffic and Debug level
        /// </summary>
        internal void EnableInternalTraffic(bool _commsEnabled, int _debugLevel)
        {
            // Only enabling commands are sent: false or 0 sends nothing, but both values are still
            // stored on the connection.
            string prefix = JalvirixUtils.GetProtocolPrefix(_internalProtocol);
            if (_commsEnabled)
            {
                _mComm.SendString("0" + prefix + ":COMMS=1", true);
            }
            if (_debugLevel > 0)
            {
                _mComm.SendString("0" + prefix + ":DEBUG=" + _debugLevel.ToString(), true);
            }
            _mComm.internalDebugLevel = _debugLevel;
            _mComm.internalCommsEnabled = _commsEnabled;
        }
        /// <summary>
        /// Disable internal traffic and Debug level
        /// </summary>
        internal void DisableInternalTraffic(out bool _commsEnabled, out int _debugLevel)
        {
            // Returns the settings held before disabling, so a caller can pass them back to
            // EnableInternalTraffic; the stored values on the connection are left unchanged.
            _commsEnabled = _mComm.internalCommsEnabled;
            _debugLevel = _mComm.internalDebugLevel;

            string prefix = JalvirixUtils.GetProtocolPrefix(_internalProtocol);
            if (_mComm.internalCommsEnabled)
            {
                _mComm.SendString("0" + prefix + ":COMMS=0", true);
            }
            if (_mComm.internalDebugLevel > 0)
            {
                _mComm.SendString("0" + prefix + ":DEBUG=0", true);
            }
        }

        /// <summary>
        /// Blocks the caller until the reply ends or the timeout passes.
        /// </summary>
        internal bool AskProperty(int devInstance, string address, int netNumber, int objectID, BACProperty propertyID, out string value)
        {
            value = "";
            propertyValue = "";

            propertyInstance = devInstance;
            propertyObjID = objectID;
            propertyParam = propertyID;

            // Object ID goes out as uppercase hex and the property as decimal; instance 1234,
            // address "5", network 0, object 255 and property 85 give
            // "1BC:CMD:DISCOVER,O,1234,5,0,FF,85".
            string command = "1BC:CMD:DISCOVER,O," + devInstance.ToString() + "," + address + "," + netNumber.ToString() + "," + objectID.ToString("X") + "," + ((int)propertyID).ToString();
            // The flag is set before sending, so a reply arriving immediately is not missed.
            askingProperty = true;

            _mComm.SendString(command, true);

            //wait for the result up to...
            int i = 0, tsleep = 100;
            for (; askingProperty && (i < TOUT_ASKPROPERTY/tsleep); i++)
            {
                Thread.Sleep(tsleep);
            }
            // The method returns true in every case; an empty value means timeout, error reply or
            // no matching line.
            if (i >= (TOUT_ASKPROPERTY/tsleep))
            {
                value = "";
            }
            else
            {
                value = propertyValue;
            }
            return true;
        }

        /// <summary>
        /// Parses a string with a result from a property request
        /// </summary>
        private bool GetPropertyValue(string line, BACProperty propertyID, int propertyInstance, int propertyObjID, out string value)
        {
            value = "";
            try
            {
                // Index 3 holds the instance (decimal), 4 the object ID (hex), 5 the property
                // (decimal) and 6 the value; any mismatch or parse error returns false.
                string[] words = line.Split(':');
                string sObjId = JalvirixUtils.ParseParameter(words[4]);
                if (propertyInstance != Convert.ToInt32(JalvirixUtils.ParseParameter(words[3])))
                {
                    return false;
                }
                if (propertyObjID != Convert.ToInt32(sObjId, 16))
                {
                    return false;
                }
                if ((int)propertyID != Convert.ToInt32(JalvirixUtils.ParseParameter(words[5])))
                {
                    return false;
                }
                value = JalvirixUtils.ParseParameter(words[6]);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void EnableListeningThread()
        {
            _stopTimer = false;
            // A new Thread is a foreground thread by default, so it can keep the process alive
            // until its loop ends.
            _listeningThread = new Thread(ListeningThread);
            _listeningThread.Start();
        }
        private void DisableListeningThread()
        {
            // Only sets the flag; the thread exits at its next wake and is not waited for.
            _stopTimer = true;
        }
        private void ListeningThread()
        {
            // Re-sends STARTLISTENING every 40 s while connected and exits when the connection
            // drops or the stop flag is set; the re-send does not set _startingListening, so its
            // OK does not start another thread.
            while (!_stopTimer)
            {
                Thread.Sleep(MILISECONDS_LISTENINGMODE);
                if (!_stopTimer)
                {
                    if (_mComm == null || !_mComm.Connected)
                    {
                        break;
                    }
                    _mComm.SendString("1BC:CMD:STARTLISTENING", true);
                }
            }
        }
    }
}
