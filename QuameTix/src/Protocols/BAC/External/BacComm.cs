/*
 * Drives a text command protocol over a V6CommObject link to scan a BACnet bus for devices,
 * discover a device's objects, read single properties and keep a listening mode alive, and also
 * defines a plain record for objects read from EDE files. Commands go out as prefixed strings, and
 * replies arrive through the NewCommMessage event into DataReceived, which splits them into lines
 * and advances a pair of starting/active flags for each operation. A start method sets the
 * starting flag, the device's CMD:OK reply turns it into the active flag, and an END or ERR line
 * clears it and raises the matching event. AskMedia and AskProperty block their caller by polling
 * a flag until DataReceived clears it or a timeout passes, so replies must be delivered on another
 * thread. InitializeComms must run first, or no reply reaches DataReceived.
 */
using System;
using System.Linq;
using System.Threading;
using SelroTor;
using QuameTix.Properties;
using static QuameTix.JalvirixUtils.TypeUtils;

namespace QuameTix.Protocols.BAC.External
{
    /// <summary>
    /// Holds one object row taken from an EDE sheet: its name, the index of the device it is
    /// assigned to, its BACnet type and its instance number.
    /// </summary>
    public class EdeObject
    {
        public string Name { get; set; }
        public int DeviceIndex { get; set; }
        public BacnetType Type { get; set; }
        public int Instance { get; set; }

        public EdeObject()
        {
        }

        /// <summary>
        /// Copies the four properties one by one, so later assignments to the new object leave
        /// baseObject unchanged.
        /// </summary>
        public EdeObject(EdeObject baseObject)
        {
            Name = baseObject.Name;
            DeviceIndex = baseObject.DeviceIndex;
            Type = baseObject.Type;
            Instance = baseObject.Instance;
        }
    }
    /// <summary>
    /// One instance serves one command prefix; its flags are plain fields written by DataReceived
    /// on the message thread and read by the polling methods, with no locking.
    /// </summary>
    public class BacComm
    {
        #region Constants

        /// <summary>
        /// Period between the repeated STARTLISTENING commands sent by ListeningThread, 40 seconds.
        /// </summary>
        private const int MILISECONDS_LISTENINGMODE = 40000;
        /// <summary>
        /// Total wait in AskProperty in milliseconds; with its 100 ms poll step this allows at most
        /// 100 polls.
        /// </summary>
        private const int TOUT_ASKPROPERTY= 10000;

        #endregion Constants
        #region Event members

        public event EventHandler ScanFailed;
        public event EventHandler ScannedDevice;
        public event EventHandler DiscoverFinished;
        public event EventHandler DiscoverFailed;
        /// <summary>
        /// Raised once per parsed CMD:DISCOVER:DEVINST line, with the object as sender and the
        /// device index carried in MyEventArgs.
        /// </summary>
        public event EventHandler<MyEventArgs> DiscoveredObject;
        /// <summary>
        /// Set by StartDiscoverDevice and AskProperty for callers that need the address being
        /// queried; nothing in this class reads them back.
        /// </summary>
        public string DiscoveringMAC { get; set; }
        public int DiscoveringNetNumber { get; set; }

        private V6CommObject _mComm;
        #endregion

        /// <summary>
        /// Created afresh each time listening is acknowledged and passed as the sender of
        /// DiscoverFinished; nothing in this class adds to it.
        /// </summary>
        private System.Collections.Generic.List<BACnetScannedDevice> _scannedDevs;
        /// <summary>
        /// Chooses which group of config fields StartScan sends; only DataReceived sets it, from a
        /// CMD:MEDIA or ERR reply to AskMedia.
        /// </summary>
        private BacnetExplorerMode _mode;

        /// <summary>
        /// Each operation uses a pair: the starting flag is set when the command is sent, and the
        /// other is set once the device acknowledges with CMD:OK.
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
        /// State for the blocking AskProperty call: the requested device instance, object ID and
        /// property let DataReceived match the reply, and propertyValue receives the parsed value.
        /// </summary>
        private bool askingProperty;
        private BacProperty propertyParam;
        private int propertyInstance;
        private int propertyObjID;
        private string propertyValue;

        private Internal_Protocol _internalProtocol;

        /// <summary>
        /// Put in front of every command and expected in front of the CMD:OK and CMD:ERR
        /// acknowledgements.
        /// </summary>
        private readonly string _prefix;
        /// <summary>
        /// Stop signal for ListeningThread, cleared when the thread starts and set by
        /// DisableListeningThread.
        /// </summary>
        private bool _stopTimer;

        public bool GetConnection
        {
            get { return _mComm != null && _mComm.Connected; }
        }

        public BacComm(V6CommObject mComm, string prefix)
        {
            _mComm = mComm;
            _prefix = prefix;
        }
        /// <summary>
        /// Moves both handlers from the previous link to the new one, so messages from the old link
        /// stop changing this object's state.
        /// </summary>
        internal void InitializeComms(V6CommObject mComm)
        {
            if (this._mComm != null)
            {
                _mComm.NewCommMessage -= this.DataReceived;
                _mComm.ConnectionLoss -= this.CommLossConnection;
            }
            this._mComm = mComm;
            if (this._mComm != null)
            {
                // Removing before adding keeps each handler attached at most once, even if this
                // link already had them from an earlier call.
                _mComm.NewCommMessage -= this.DataReceived;
                _mComm.ConnectionLoss -= this.CommLossConnection;
                _mComm.NewCommMessage += this.DataReceived;
                _mComm.ConnectionLoss += this.CommLossConnection;
            }
        }


        /// <summary>
        /// Re-attaches handlers to the current link; removing them first means repeated calls do
        /// not make DataReceived run twice per message.
        /// </summary>
        internal void InitializeComms()
        {
            if (this._mComm != null)
            {
                _mComm.NewCommMessage -= this.DataReceived;
                _mComm.ConnectionLoss -= this.CommLossConnection;
                _mComm.NewCommMessage += this.DataReceived;
                _mComm.ConnectionLoss += this.CommLossConnection;
            }
        }

        /// <summary>
        /// Detaches both handlers; replies that arrive afterwards no longer change any flag.
        /// </summary>
        internal void StopComms()
        {
            if (this._mComm != null)
            {
                _mComm.NewCommMessage -= this.DataReceived;
                _mComm.ConnectionLoss -= this.CommLossConnection;
            }
        }

        /// <summary>
        /// The sender is the received text and may hold several lines. Each line is tested against
        /// every operation in turn, so one line can update several flag sets: a CMD:OK while both a
        /// bus scan and an MS/TP scan are starting marks both as active.
        /// </summary>
        private void DataReceived(object s, EventArgs e)
        {
            var lines = System.Text.RegularExpressions.Regex.Split(s.ToString(), "\r\n");

            foreach (var line in lines)
            {
                // Each line is handled in its own try block, so an exception from a malformed line
                // or an event handler is logged and the next line is still processed.
                try
                {
                    // Acknowledgement lines are matched with the prefix; the data lines below are
                    // matched without it.
                    if (_startingScan && line.Contains(_prefix + ":CMD:OK"))
                    {
                        _isScanning = true;
                        _startingScan = false;
                    }
                    else if (_startingScan && line.Contains(_prefix + ":CMD:ERR"))
                    {
                        _startingScan = false;
                        _isScanning = false;
                        ScanFailed(line, e);
                    }

                    BACnetScannedDevice scannedDev;
                    // Device reports are raised only while listening mode is active, not merely
                    // while a scan is running.
                    if (_isListening && line.Contains("CMD:BUSSCAN:DEVINST"))
                        if (ParseScannedDevice(line, BacnetExplorerMode.IP, out scannedDev))
                        {
                            ScannedDevice(scannedDev, e);
                        }

                    BACnetScannedDevice scannedDevMstp;
                    if (_isListening && line.Contains("CMD:MSTPBUSSCAN:DEVINST"))
                        if (ParseScannedDevice(line, BacnetExplorerMode.MSTP, out scannedDevMstp))
                        {
                            ScannedDevice(scannedDevMstp, e);
                        }

                    if (_isScanning && line.Contains("CMD:BUSSCAN:END"))
                    {
                        _isScanning = false;
                        _startingScan = false;
                    }

                    if (_startingScanMSTP && line.Contains(_prefix + ":CMD:OK"))
                    {
                        _isScanningMSTP = true;
                        _startingScanMSTP = false;
                    }
                    else
                    if (_startingScanMSTP && line.Contains(_prefix + ":CMD:ERR"))
                    {
                        _startingScanMSTP = false;
                        _isScanningMSTP = false;
                        ScanFailed(line, e);
                    }

                    if (_isScanningMSTP && line.Contains("CMD:MSTPBUSSCAN:END"))
                    {
                        _isScanningMSTP = false;
                        _startingScanMSTP = false;
                    }

                    // Listening resets the scanned-device list and starts the keep-alive thread
                    // only after the device acknowledges.
                    if (_startingListening && line.Contains(_prefix + ":CMD:OK"))
                    {
                        _isListening = true;
                        _startingListening = false;

                        _scannedDevs = new System.Collections.Generic.List<BACnetScannedDevice>();
                        EnableListeningThread();
                    }

                    // During AskProperty a DEVINST line is parsed as a property reply; a reply for
                    // another device, object or property leaves propertyValue empty. Only an END
                    // or ERR line clears askingProperty and releases the waiting AskProperty.
                    if (askingProperty && line.Contains("CMD:DISCOVER:DEVINST")) {
                        propertyValue = "";
                        if (GetPropertyValue(line, propertyParam, propertyInstance, propertyObjID, out string value)) {
                            propertyValue = value;
                        } else {
                            propertyValue = "";
                        }
                    } else if (askingProperty && line.Contains("CMD:DISCOVER:END")) {
                        askingProperty = false;
                    } else if (askingProperty && line.Contains("CMD:ERR")) {
                        askingProperty = false;
                    }

                    if (_startingDiscover && line.Contains(_prefix + ":CMD:OK"))
                    {
                        _isDiscovering = true;
                        _startingDiscover = false;
                    }
                    else
                    if (_startingDiscover && line.Contains(_prefix + ":CMD:ERR"))
                    {
                        _startingDiscover = false;
                        _isDiscovering = false;
                        DiscoverFailed(line, e);
                    }

                    // The same DEVINST line text is also read here with the object-list layout
                    // whenever a discovery is active, independent of the property branch above.
                    if (_isDiscovering && line.Contains("CMD:DISCOVER:DEVINST"))
                    {
                        int devIndex = 0;

                        if (ParseDiscoveredObject(line, out devIndex, out BACNetClientObject bacObject))
                        {
                            DiscoveredObject(bacObject, new MyEventArgs(devIndex));
                        }
                    }

                    if (_isDiscovering && line.Contains("CMD:DISCOVER:END"))
                    {
                        Thread.Sleep(500);
                        _isDiscovering = false;
                        _startingDiscover = false;
                        DiscoverFinished(_scannedDevs, e);
                    }

                    // Any CMD:MEDIA reply containing IP selects IP and every other medium maps to
                    // MSTP, while an ERR reply falls back to IP. Clearing _askMedia releases the
                    // polling loop in AskMedia.
                    if (_askMedia && line.Contains("CMD:MEDIA"))
                    {
                        if (line.Contains("IP"))
                            _mode = BacnetExplorerMode.IP;
                        else
                            _mode = BacnetExplorerMode.MSTP;

                        _askMedia = false;
                    }
                    else if (_askMedia && line.Contains("CMD:ERR"))
                    {
                        _mode = BacnetExplorerMode.IP;
                        _askMedia = false;
                    }
                }
                catch (Exception ex)
                {
                    JalvirixLog.WriteError(ex);
                }
            }
        }

        /// <summary>
        /// True while either scan type is starting or running; listening mode is not counted.
        /// </summary>
        internal bool IsScanning()
        {
            if (_isScanning || _startingScan || _isScanningMSTP || _startingScanMSTP)
                return true;

            return false;
        }

        /// <summary>
        /// On connection loss the link is disconnected, but the operation flags keep their values.
        /// </summary>
        private void CommLossConnection(object sender, EventArgs e)
        {
            if (_mComm != null)
                _mComm.Disconnect();
        }

        /// <summary>
        /// Returns false only when there is no connected link, and true otherwise, even when _mode
        /// matches no case and nothing is sent. A running scan is stopped first, which also clears
        /// the discovery flags through InitializeFlags. For example, in IP mode with start 1, end
        /// 100, step 1, 2 iterations and timeout 500, the command is prefix +
        /// ":CMD:BUSSCAN,1,100,1,2,500".
        /// </summary>
        public bool StartScan(BACNetExplorerConfig config)
        {
            if (_mComm == null || !_mComm.Connected)
                return false;

            if (IsScanning())
                StopScan();

            switch (_mode)
            {
                case BacnetExplorerMode.IP:
                                    
                    _mComm.SendString(_prefix + ":CMD:BUSSCAN," + config.IpStartInstance + "," + config.IpEndInstance + "," 
                                                                + config.IpStep + "," + config.Iterations + "," + config.IpTout);
                    
                    _startingScan = true;

                    if (config.IpScanMSTPSlaves)
                    {
                        // The MS/TP slave scan is sent right after the bus scan; both then wait
                        // for CMD:OK, and a single OK line acknowledges both.
                        _mComm.SendString(_prefix + ":CMD:MSTPBUSSCAN," + config.IpSlavesStartMAC + "," + config.IpSlavesEndMAC + "," 
                                                                        + config.IpMSTPnetNumber + "," + config.IpSlavesTout);
                        _startingScanMSTP = true;
                    }
                    break;

                case BacnetExplorerMode.MSTP:

                    _mComm.SendString(_prefix + ":CMD:BUSSCAN," + config.MstpStartInstance + "," + config.MstpEndInstance + "," 
                                                                + config.MstpStep + "," + config.Iterations + "," + config.MstpTout);
                    
                    _startingScan = true;

                    if (config.MstpEnableSlaves)
                    {
                        // In MSTP mode the network number field is sent as 0.
                        _mComm.SendString(_prefix + ":CMD:MSTPBUSSCAN," + config.MstpSlavesStartMAC + "," + config.MstpSlavesEndMAC 
                                                                        + ",0," + config.MstpSlavesTout);
                        _startingScanMSTP = true;
                    }
                    break;

                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Sends stop commands only for scans already acknowledged, then clears all scan and
        /// discovery flags without waiting for a reply.
        /// </summary>
        internal void StopScan()
        {
            if (_isScanning)
                _mComm.SendString(_prefix + ":CMD:STOPBUSSCAN");

            if (_isScanningMSTP)
                _mComm.SendString(_prefix + ":CMD:STOPMSTPBUSSCAN");

            InitializeFlags();
        }

        /// <summary>
        /// Only sends the request; listening becomes active and the keep-alive thread starts when
        /// DataReceived sees the CMD:OK.
        /// </summary>
        public bool StartListening()
        {
            if (_mComm == null || !_mComm.Connected)
                return false;

            _mComm.SendString(_prefix + ":CMD:STARTLISTENING");

            _startingListening = true;

            return true;
        }

        /// <summary>
        /// Blocks for about 2 seconds at most (20 polls of 100 ms) waiting for DataReceived to
        /// clear _askMedia. On timeout it still returns true with whatever _mode held before; false
        /// means only that there is no connected link, with scanMode left at IP.
        /// </summary>
        public bool AskMedia(out BacnetExplorerMode scanMode)
        {
            scanMode = BacnetExplorerMode.IP;

            if (_mComm == null || !_mComm.Connected)
                return false;

            _askMedia = true;

            _mComm.SendString(_prefix + ":CMD:MEDIA?");

            for (int i = 0; _askMedia && i < 20; i++)
                Thread.Sleep(100);

            scanMode = _mode;

            return true;
        }

        /// <summary>
        /// Sends the stop command and stops the keep-alive thread without waiting for an
        /// acknowledgement.
        /// </summary>
        internal void StopListening()
        {
            _mComm.SendString(_prefix + ":CMD:STOPLISTENING");
            _isListening = false;
            DisableListeningThread();
        }

        /// <summary>
        /// Only sends the request; objects come back as DiscoveredObject events and completion as
        /// DiscoverFinished. For device 1200, MAC "10" and network 5 the command is prefix +
        /// ":CMD:DISCOVER,D,1200,10,5".
        /// </summary>
        public bool StartDiscoverDevice(int devInstance, string macAddress, int netNumber)
        {
            if (_mComm == null || !_mComm.Connected)
                return false;

            DiscoveringMAC = macAddress;
            DiscoveringNetNumber = netNumber;

            _mComm.SendString(_prefix + ":CMD:DISCOVER,D," + devInstance + "," + macAddress + "," + netNumber);

            _startingDiscover = true;
            return true;
        }

        public void SetInternalProtocol(Internal_Protocol protocol)
        {
            _internalProtocol = protocol;
        }

        #region Parse Scans

        /// <summary>
        /// Needs at least 7 colon-separated fields, with fields 3 and 5 numeric; field 4 (MAC) and
        /// field 6 (vendor) are kept as text. New devices start enabled and unnamed, with an empty
        /// object list and AssignIndex -1.
        /// </summary>
        public bool ParseScannedDevice(string line, BacnetExplorerMode mode, out BACnetScannedDevice scannedDevice)
        {
            try
            {
                //"0{BAC/BAS}:CMD:BUSSCAN:DEVINST:{device instance}:{device mac}:{device netnumber}:{device vendor}";

                if (!ValidateLine(line, 7, new int[] { 3, 5 }))
                {
                    JalvirixLog.WriteError(Properties.Resources.error_parsingLine + line);
                    scannedDevice = null;

                    return false;
                }

                var split = line.Split(':');

                scannedDevice = new BACnetScannedDevice
                {
                    DevInstance = Convert.ToInt32(ParseParameter(split[3])),
                    MacAddress = ParseParameter(split[4]),
                    NetNumber = Convert.ToInt32(ParseParameter(split[5])),
                    Vendor = ParseParameter(split[6]),

                    Name = "",

                    Enabled = true,
                    objects = new System.Collections.Generic.List<BACNetClientObject>(),
                    ExplorerMode = mode,
                    AssignIndex = -1
                };
       
                return true;
            }
            catch (Exception ex)
            {
                // Conversion failures end here; the caller gets false and a null device.
                JalvirixLog.WriteError(Properties.Resources.error_parsingLine + line, ex);
                scannedDevice = null;

                return false;
            }
        }

        /// <summary>
        /// Field 3 is the device index and field 4 the object ID in hexadecimal; the instance and
        /// type are derived from that ID by JalvirixBACnet helpers, and any description field is
        /// not read.
        /// </summary>
        public bool ParseDiscoveredObject(string line, out int devIndex, out BACNetClientObject obj)
        {
            try
            {
                if (!ValidateLine(line, 5, new int[] { 3 }, new int[] { 4 }))
                {
                    devIndex = 0;
                    obj = null;

                    JalvirixLog.WriteError(Properties.Resources.error_parsingLine + line);
                    return false;
                }

                var split = line.Split(':');

                //{0}{BAC/BAS}:DISCOVER:DEVINST:{device instance}:{object id}:<description>"

                obj = new BACNetClientObject();

                devIndex = Convert.ToInt32(ParseParameter(split[3]));
                // The ID field is read as base 16, so "800001" gives objectID 8388609.
                obj.objectID = Convert.ToInt32(ParseParameter(split[4]), 16);
                obj.bacInstance = JalvirixBACnet.GetDeviceInstanceFromObjectID(obj.objectID);
                obj.typeIndex = JalvirixBACnet.GetBACnetTypeFromObjectID(obj.objectID);

                obj.description = "";

                obj.active = true;
                obj.devIndex = devIndex;

                return true;
            }
            catch (Exception ex)
            {
                devIndex = 0;
                obj = null;
                JalvirixLog.WriteError(Properties.Resources.error_parsingLine + line, ex);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// True while a device discovery has been requested or is running.
        /// </summary>
        internal bool IsWaitingInfo()
        {
            if (_isDiscovering || _startingDiscover)
                return true;

            return false;
        }

        /// <summary>
        /// Clears the scan and discovery flags; the listening, media and property-request flags are
        /// left as they are.
        /// </summary>
        internal void InitializeFlags()
        {
            _isDiscovering = false;
            _startingDiscover = false;

            _isScanning = false;
            _startingScan = false;
            _isScanningMSTP = false;
            _startingScanMSTP = false;
        }

        /// <summary>
        /// An empty prefix uses the prefix derived from the internal protocol, which must first be
        /// set through SetInternalProtocol. Commands carry a leading 0, so prefix "BAC" with level
        /// 3 sends "0BAC:DEBUG=3"; a level of 0 or less sends no DEBUG command. Both settings are
        /// stored on the link so DisableInternalTraffic can return them.
        /// </summary>
        internal void EnableInternalTraffic(bool _commsEnabled, int _debugLevel, string prefix = "")
        {
            string myPrefix;

            if (prefix == "")
                myPrefix = JalvirixUtils.ProtocolUtils.GetProtocolPrefix(_internalProtocol);
            else
                myPrefix = prefix;

            if (_commsEnabled)
            {
                _mComm.SendString("0" + myPrefix + ":COMMS=1");
            }

            if (_debugLevel > 0)
            {
                _mComm.SendString("0" + myPrefix + ":DEBUG=" + _debugLevel);
            }

            _mComm.internalDebugLevel = _debugLevel;
            _mComm.internalCommsEnabled = _commsEnabled;
        }

        /// <summary>
        /// Returns the settings stored on the link before switching them off, so a caller can later
        /// pass them back to EnableInternalTraffic; the stored values are not changed.
        /// </summary>
        internal void DisableInternalTraffic(out bool _commsEnabled, out int _debugLevel, string prefix = "")
        {
            string myPrefix;

            _commsEnabled = _mComm.internalCommsEnabled;
            _debugLevel = _mComm.internalDebugLevel;

            if (prefix == "")
                myPrefix = JalvirixUtils.ProtocolUtils.GetProtocolPrefix(_internalProtocol);
            else
                myPrefix = prefix;

            if (_mComm.internalCommsEnabled)
            {
                _mComm.SendString("0" + myPrefix + ":COMMS=0");
            }

            if (_mComm.internalDebugLevel > 0)
            {
                _mComm.SendString("0" + myPrefix + ":DEBUG=0");
            }
        }

        /// <summary>
        /// Blocks for up to TOUT_ASKPROPERTY ms, polling every 100 ms until DataReceived clears
        /// askingProperty on an END or ERR line. Always returns true: after a timeout value is
        /// empty and an error is logged, otherwise value is whatever the last DEVINST line
        /// produced, possibly empty. Device 1200, address "10", network 5, objectID 8388609 and
        /// property 77 give prefix + ":CMD:DISCOVER,O,1200,10,5,800001,77".
        /// </summary>
        internal bool AskProperty(int devInstance, string address, int netNumber, int objectID, BacProperty propertyID, out string value)
        {
            value = "";
            propertyValue = "";

            propertyInstance = devInstance;
            propertyObjID = objectID;
            propertyParam = propertyID;

            DiscoveringMAC = address;
            DiscoveringNetNumber = netNumber;

            string cmd = _prefix + ":CMD:DISCOVER,O,"
                + devInstance + ","
                + address + ","
                + netNumber + ","
                + objectID.ToString("X") + ","
                + ((int)propertyID);

            askingProperty = true;
            _mComm.SendString(cmd);

            int count = 0;
            int step = 100;
            for (; askingProperty && count < TOUT_ASKPROPERTY / step; count++) {
                Thread.Sleep(step);
            }

            // Reaching 100 polls means no END or ERR line arrived within the timeout.
            if (count >= TOUT_ASKPROPERTY / step) {
                JalvirixLog.WriteError(string.Format("Unable to retrieve object name. DevInstance={0}, Address={1}", devInstance,
                    address));
                value = "";
            } else {
                value = propertyValue;
            }

            return true;
        }

        /// <summary>
        /// Needs at least 7 fields: device instance (3), object ID in hex (4), property ID (5) and
        /// value (6). The value is returned only when all three match the request; any mismatch
        /// returns false with an empty value. Because the line is split on every colon, a value
        /// containing a colon keeps only the part before it.
        /// </summary>
        public bool GetPropertyValue(string line, BacProperty propertyID, int propertyInstance, int propertyObjID, out string value)
        {
            value = "";

            try
            {
                //"0{BAC/BAS}:CMD:DISCOVER:DEVINST:{device instance}:{object id}:{prop id}:{value}"

                if (!ValidateLine(line, 7, new int[] { 3, 5 }, new int[] {4}))
                {
                    JalvirixLog.WriteError(Properties.Resources.error_parsingLine + line);
                    return false;
                }

                var split = line.Split(':');
                string objID = ParseParameter(split[4]);

                if (propertyInstance != Convert.ToInt32(ParseParameter(split[3])))
                {
                    return false;
                }
                else if (propertyObjID != Convert.ToInt32(objID, 16))
                {
                    return false;
                }
                else if ((int)propertyID != Convert.ToInt32(ParseParameter(split[5])))
                {
                    return false;
                }

                value = ParseParameter(split[6]);

                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(Properties.Resources.error_parsingLine + line, ex);
                return false;
            }
        }

        /// <summary>
        /// Rejects null or empty lines and lines with fewer than totalLenght colon-separated
        /// fields, then requires each listed int field to parse as a decimal Int32. When hexParams
        /// is given, field 4 must also parse as hexadecimal.
        /// </summary>
        private bool ValidateLine(string line, int totalLenght, int[] intParams = null, int[] hexParams = null)
        {
            if (string.IsNullOrEmpty(line))
                return false;

            int result;
            var split = line.Split(':');

            if (split.Length < totalLenght)
                return false;

            if (intParams != null)
            {
                foreach (var index in intParams)
                    if (!int.TryParse(ParseParameter(split[index]), out result))
                        return false;
            }

            if (hexParams != null)
            {
                foreach (var index in hexParams)
                    if (!int.TryParse(ParseParameter(split[4]), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out result))
                        return false;
            }

            return true;
        }

        #region Listening Mode Thread

        /// <summary>
        /// Starts a new thread each time listening is acknowledged, after clearing the stop signal.
        /// </summary>
        private void EnableListeningThread()
        {
            _stopTimer = false;

            Thread listeningThread = new Thread(ListeningThread);
            listeningThread.Start();
        }
        private void DisableListeningThread()
        {
            _stopTimer = true;
        }
        /// <summary>
        /// Resends STARTLISTENING every 40 s until stopped, and also ends once the link is gone or
        /// disconnected. The flag is checked again after the sleep, so a stop during the wait sends
        /// nothing more, but the thread itself ends only when that sleep finishes.
        /// </summary>
        private void ListeningThread()
        {
            while (!_stopTimer)
            {
                System.Threading.Thread.Sleep(MILISECONDS_LISTENINGMODE);

                if (!_stopTimer)
                {
                    if (_mComm == null || !_mComm.Connected)
                        break;

                    _mComm.SendString(_prefix + ":CMD:STARTLISTENING");
                }
            }
        }
        #endregion

        /// <summary>
        /// Only clears the active flag; no stop command is sent, and a pending _startingDiscover
        /// stays set.
        /// </summary>
        internal void StopDiscover()
        {
            _isDiscovering = false;
        }
    }
}
