/*
 * Drives a DALI bus port over a SelroTor connection by sending text commands and turning the
 * line-based replies into events. Each public command checks that the connection is up, sets a
 * "starting" flag and sends a "1DL:CMD:..." string. DataReceived splits each incoming message on
 * CRLF and moves every pending operation through two stages: the starting flag waits for the
 * "1DL:CMD:OK" or "1DL:CMD:ERR" acknowledgment, then the "is" flag waits for the result line.
 * Replies are handled only after InitializeComms has subscribed to the connection's events, and
 * GetECGConfiguration shares readECG with the reply parser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QuameTix
{
    public class DaliComm
    {
        private const string DALI_COMM_HEADER = "CMD";

        /// <summary>
        /// Connection used for every send; its NewCommMessage and ConnectionLoss events feed
        /// DataReceived and CommLossConnection once InitializeComms has subscribed.
        /// </summary>
        private SelroTor _mComm;

        // Scan vars
        private List<DALIScannedECG> _scannedECGs;

        // Info vars
        private DaliECG readECG;

        /// <summary>
        /// Each operation uses a flag pair: startingX is true from the send until the
        /// acknowledgment line, and isX is true from an OK acknowledgment until the result line.
        /// </summary>
        private bool isScanning;
        private bool startingScan;

        private bool startingGetCfg;
        private bool isGetCfg;

        private bool isSetCfg;
        private bool startingSetCfg;

        private bool isGetStatus;
        private bool startingGetStatus;

        private bool isGetType;
        private bool startingGetType;


        // Change address vars
        private bool isChgAddr;
        private bool startingChgAddr;

        private bool isWink;
        private bool startingWink;

        /// <summary>
        /// Port text placed after "1DL:CMD:" in commands and matched in scan reply lines; set from
        /// the constructor's port type or through PortString.
        /// </summary>
        private string _port;

        /// <summary>
        /// Used only to pick the prefix for the internal COMMS and DEBUG messages.
        /// </summary>
        private INTERNAL_PROTOCOLS _internalProtocol;

        /// <summary>
        /// Events
        /// </summary>
        public event EventHandler ScanFinished;
        public event EventHandler ScanFailed;
        public event EventHandler ScannedECG;

        public event EventHandler SetCfgOK;
        public event EventHandler SetCfgNOK;

        public event EventHandler GetCfgStart;
        public event EventHandler GetCfgFinish;
        public event EventHandler GetCfgNOK;

        public event EventHandler ChgAddressFinish;
        public event EventHandler ChgAddressNOK;

        public event EventHandler GetStatusStart;
        public event EventHandler<MyEventArgs> GetStatusFinish;
        public event EventHandler GetStatusNOK;

        public event EventHandler GetTypeStart;
        public event EventHandler<MyEventArgs> GetTypeFinish;
        public event EventHandler GetTypeNOK;

        public event EventHandler WinkStart;
        public event EventHandler WinkFinish;

        public string PortString { set { this._port = value; } }
        public INTERNAL_PROTOCOLS InternalProtocol { set { this._internalProtocol = value; } }


        // Functions

        public DaliComm(SelroTor mComm, DALIPortType port)
        {
            _mComm = mComm;
            _port = JalvirixDALI.GetPortTypeString(port);
        }

        /// <summary>
        /// Detaches from the old connection, then removes and re-adds the handlers on the new one;
        /// removing a handler that isn't attached does nothing, so this leaves exactly one
        /// subscription each.
        /// </summary>
        internal void InitializeComms(SelroTor mComm)
        {
            if (_mComm != null)
            {
                _mComm.NewCommMessage -= new EventHandler(this.DataReceived);
                _mComm.ConnectionLoss -= new EventHandler(this.CommLossConnection);
            }

            _mComm = mComm;

            if (_mComm != null)
            {
                _mComm.NewCommMessage -= new EventHandler(this.DataReceived);
                _mComm.ConnectionLoss -= new EventHandler(this.CommLossConnection);

                _mComm.NewCommMessage += new EventHandler(this.DataReceived);
                _mComm.ConnectionLoss += new EventHandler(this.CommLossConnection);
            }
        }

        /// <summary>
        /// Same remove-then-add on the current connection, so calling it repeatedly never doubles
        /// the handlers.
        /// </summary>
        internal void InitializeComms()
        {
            if (_mComm != null)
            {
                _mComm.NewCommMessage -= new EventHandler(this.DataReceived);
                _mComm.ConnectionLoss -= new EventHandler(this.CommLossConnection);

                _mComm.NewCommMessage += new EventHandler(this.DataReceived);
                _mComm.ConnectionLoss += new EventHandler(this.CommLossConnection);
            }
        }

        /// <summary>
        /// Detaches both handlers; pending flags are left as they are.
        /// </summary>
        internal void StopComms()
        {
            if (_mComm != null)
            {
                _mComm.NewCommMessage -= new EventHandler(this.DataReceived);
                _mComm.ConnectionLoss -= new EventHandler(this.CommLossConnection);
            }
        }

        /// <summary>
        /// The sender's text may hold several lines. Every line is tested against every operation
        /// in turn, and an OK or ERR acknowledgment carries no command name, so whichever starting
        /// flags are set all react to it. The get-config, status and type replies all contain
        /// ":GETCFG:" and are told apart only by which "is" flag is set.
        /// </summary>
        private void DataReceived(object s, EventArgs e)
        {
            string[] lines = Regex.Split(s.ToString(), "\r\n");
            foreach(var line in lines)
            {
                // Scan
                if (startingScan)
                {
                    // On OK the result list is recreated, dropping anything from an earlier scan.
                    if (line.Contains("1DL:CMD:OK"))
                    {
                        isScanning = true;
                        startingScan = false;

                        _scannedECGs = new List<DALIScannedECG>();
                    }
                    else if (line.Contains("1DL:CMD:ERR"))
                    {
                        startingScan = false;
                        isScanning = false;

                        ScanFailed(line, e);

                    }
                }

                // Scan lines are recognised by _port, not by the port given to StartScan, so both
                // must map to the same text for results to arrive. Each match is one unit, raised
                // with the unit as sender.
                if (isScanning && line.Contains("CMD:" + _port + ":BUSSCAN:SA"))
                {
                    DALIScannedECG newECG = ParseScannedUnit(line);

                    _scannedECGs.Add(newECG);

                    ScannedECG(newECG, e);
                }

                // Units without a short address carry -1, so they sort first: short addresses 5,
                // -1, 2 come out as -1, 2, 5.
                if (isScanning && line.Contains("CMD:" + _port + ":BUSSCAN:END"))
                {
                    isScanning = false;
                    startingScan = false;

                    // Sort scanned ECGs
                    _scannedECGs = _scannedECGs.OrderBy(x => x.shortAddr).ToList();

                    // Return list
                    ScanFinished(_scannedECGs, e);
                }

                // Set cfg
                if (startingSetCfg && line.Contains("1DL:CMD:OK"))
                {
                    isSetCfg = true;
                    startingSetCfg = false;
                }
                else if (startingSetCfg && line.Contains("1DL:CMD:ERR"))
                {

                    isSetCfg = false;
                    startingSetCfg = false;

                    SetCfgNOK(null, e);
                }
                else
                if (startingGetCfg)
                {
                    if (line.Contains("1DL:CMD:OK"))
                    {
                        isGetCfg = true;
                        startingGetCfg = false;

                        GetCfgStart(null, e);
                    }
                    else if (line.Contains("1DL:CMD:ERR"))
                    {

                        isGetCfg = false;
                        startingGetCfg = false;

                        GetCfgNOK(null, e);
                    }
                }


                // Informational responses
                if (isGetCfg && line.Contains(":GETCFG:"))
                {

                    DaliECG ecg = ParseECGConfig(readECG, line);

                    GetCfgFinish(ecg, e);

                    isGetCfg = false;
                    startingSetCfg = false;

                }

                // The SETCFG echo after an OK acknowledgment is what signals success.
                if (isSetCfg && line.Contains(":SETCFG:"))
                {
                    // Set OK
                    SetCfgOK("", e);
                    isSetCfg = false;
                }
                else
                // Get Status
                if (startingGetStatus)
                {
                    if (line.Contains("1DL:CMD:OK"))
                    {
                        isGetStatus = true;
                        startingGetStatus = false;

                        GetStatusStart(null, e);
                    }
                    else if (line.Contains("1DL:CMD:ERR"))
                    {

                        isGetStatus = false;
                        startingGetStatus = false;

                        GetStatusNOK(null, e);
                    }
                }

                // Informational responses
                if (isGetStatus && line.Contains(":GETCFG:"))
                {
                    // Placeholder; ParseECGStatus overwrites it through the ref argument.
                    DALISAStatusCode statusCode = DALISAStatusCode.OK;

                    int ecgAddr = ParseECGStatus(line, ref statusCode);

                    isGetStatus = false;

                    // The parsed address goes out as sender and the status code as the single item
                    // in MyEventArgs.
                    GetStatusFinish(ecgAddr, new MyEventArgs(new object[] { statusCode }));
                }
                else
                // Get Type
                if (startingGetType)
                {
                    if (line.Contains("1DL:CMD:OK"))
                    {
                        isGetType = true;
                        startingGetType = false;

                        GetTypeStart(null, e);
                    }
                    else if (line.Contains("1DL:CMD:ERR"))
                    {

                        isGetType = false;
                        startingGetType = false;

                        GetTypeNOK(null, e);
                    }
                }

                if (isGetType && line.Contains(":GETCFG:"))
                {
                    isGetType = false;

                    // Placeholder; ParseECGType overwrites it through the ref argument.
                    DALITypeECG ecgType = DALITypeECG.FLUORESCENT;

                    int ecgAddr = ParseECGType(line, ref ecgType);
                    
                    GetTypeFinish(ecgAddr, new MyEventArgs(new object[] { ecgType }));
                }

                // Change address
                if (startingChgAddr && line.Contains("1DL:CMD:OK"))
                {
                    isChgAddr = true;
                    startingChgAddr = false;
                }
                else if (startingChgAddr && line.Contains("1DL:CMD:ERR"))
                {
                    isChgAddr = false;
                    startingChgAddr = false;

                    ChgAddressNOK(null, e);
                }
                else
                if (isChgAddr && line.Contains(":SETSA:"))
                {
                    isChgAddr = false;
                    startingChgAddr = false;

                    ChgAddressFinish(null, e);
                }

                // Wink
                if (startingWink && line.Contains("1DL:CMD:OK"))
                {
                    isWink = true;
                    startingWink = false;

                    WinkStart(null, e);
                }
                else
                if (startingWink && line.Contains("1DL:CMD:ERR"))
                {
                    isWink = false;
                    startingWink = false;

                    WinkStart(null, e);
                }
                else
                if (isWink)
                {
                    // Wink OK
                    if (line.Contains(":WINK:OK"))
                    {
                        isWink = false;
                        startingWink = false;

                        WinkFinish(null, e);
                    }
                    else
                    // Wink NO OK
                    if (line.Contains(":WINK:ERR"))
                    {
                        isWink = false;
                        startingWink = false;
                    }
                }

                
            }
        }

        /// <summary>
        /// True from StartScan until the scan ends, fails, StopScan or InitializeFlags.
        /// </summary>
        internal bool IsScanning()
        {
            if (isScanning || startingScan)
                return true;

            return false;
        }

        /// <summary>
        /// Splits the line on ';'. The header's fifth ':' field carries the address, read as hex;
        /// if ParseParameter yields "1A", addr becomes 26. Scenes are cleared first, then each
        /// remaining field is applied by its first letter P, G or S, and other fields are skipped.
        /// Convert.ToInt32 throws FormatException on text that isn't hex.
        /// </summary>
        private DaliECG ParseECGConfig(DaliECG readECG, string line)
        {
            string[] cfgArgs = line.Split(';');

            string header = cfgArgs[0];

            readECG.addr = Convert.ToInt32(JalvirixUtils.ParseParameter(header.Split(':')[4]), 16);

            readECG.scenes = new List<DALIScene>();

            for (int i = 1; i < cfgArgs.Length; i++)
            {
                if (cfgArgs[i].StartsWith("P"))
                {
                    readECG = JalvirixDALI.UpdateECGConfigWithParam(readECG, cfgArgs[i]);

                }
                else if (cfgArgs[i].StartsWith("G"))
                {
                    readECG = JalvirixDALI.UpdateECGConfigWithGroup(readECG, cfgArgs[i]);
                }
                else if (cfgArgs[i].StartsWith("S"))
                {
                    readECG = JalvirixDALI.UpdateECGConfigWithScene(readECG, cfgArgs[i]);
                }
            }

            return readECG;

        }

        /// <summary>
        /// Same header layout as ParseECGConfig; the second ';' field holds the status text,
        /// returned through the ref argument while the address is returned.
        /// </summary>
        private int ParseECGStatus(string line, ref DALISAStatusCode statusCode)
        {

            string[] argsFrame = line.Split(';');

            string[] header = argsFrame[0].Split(':');

            int addr = Convert.ToInt32(JalvirixUtils.ParseParameter(header[4]), 16);

            statusCode = JalvirixDALI.ParseStatusString(argsFrame[1]);

            return addr;

        }

        /// <summary>
        /// Address from the header's fifth ':' field, type from the second ';' field.
        /// </summary>
        private int ParseECGType(string line, ref DALITypeECG typeCode)
        {
            string[] argsFrame = line.Split(';');

            string[] header = argsFrame[0].Split(':');

            int addr = Convert.ToInt32(JalvirixUtils.ParseParameter(header[4]), 16);

            typeCode = JalvirixDALI.ParseTypeString(argsFrame[1]);

            return addr;
        }

        /// <summary>
        /// Disconnects the connection; the pending flags are not reset.
        /// </summary>
        private void CommLossConnection(Object sender, EventArgs e)
        {

            sender.ToString();

            if (_mComm != null)
                _mComm.Disconnect();
        }

        // PUBLIC COMMANDS

        public bool StartScan(DALIPortType portType)
        {

            // The command uses the portType argument, while the replies are matched against _port.
            if (_mComm == null || !_mComm.Connected)
                return false;

            _mComm.SendString("1DL:CMD:" + JalvirixDALI.GetPortTypeString(portType) + ":BUSSCAN", true);

            // Set after the send, so IsScanning reports true as soon as this returns true.
            startingScan = true;

            return true;
        }

        public bool SendECGConfiguration(DaliECG ecg)
        {
            // An address of -1 means the ECG has none, and the command is refused.
            if (_mComm == null || !_mComm.Connected || ecg.addr == -1)
                return false;

            // Set before the send so an acknowledgment arriving quickly is not missed.
            startingSetCfg = true;

            string debugString = "1DL:CMD:" + _port + ":SETCFG:" + JalvirixDALI.GetAllParamsString(ecg);

            _mComm.SendString(debugString, true);

            return true;
        }

        public bool GetECGConfiguration(DaliECG ecg)
        {
            if (_mComm == null || !_mComm.Connected || ecg.addr == -1)
                return false;

            startingGetCfg = true;
            // Remembered so the GETCFG reply is parsed into this same object.
            readECG = ecg;

            _mComm.SendString("1DL:CMD:" + _port + ":GETCFG:" + JalvirixDALI.GetAskParamsString(ecg), true);

            return true;
        }

        public bool GetECGStatus(DaliECG ecg)
        {
            if (_mComm == null || !_mComm.Connected || ecg.addr == -1)
                return false;

            startingGetStatus = true;
            readECG = ecg;

            _mComm.SendString("1DL:CMD:" + _port + ":GETCFG:" + JalvirixDALI.GetAskStatusString(ecg), true);

            return true;
        }

        public bool GetECGType(DALIScannedECG ecg)
        {
            // Uses the scanned unit's short address, where -1 means none.
            if (_mComm == null || !_mComm.Connected || ecg.shortAddr == -1)
                return false;

            startingGetType = true;

            _mComm.SendString("1DL:CMD:" + _port + ":GETCFG:" + JalvirixDALI.GetAskTypeString(ecg), true);

            return true;
        }

        public bool WinkECG(DaliECG ecg)
        {
            if (_mComm == null || !_mComm.Connected || ecg.addr == -1)
                return false;

            // The address is written as uppercase hex without padding: 26 becomes "SA[1A]".
            _mComm.SendString("1DL:CMD:" + _port + ":WINK:SA[" + ecg.addr.ToString("X") + "]", true);

            startingWink = true;

            return true;
        }

        public bool WinkECG(DALIScannedECG ecg)
        {
            if (_mComm == null || !_mComm.Connected || ecg.shortAddr == -1)
                return false;

            _mComm.SendString("1DL:CMD:" + _port + ":WINK:SA[" + ecg.shortAddr.ToString("X") + "]", true);

            startingWink = true;

            return true;
        }

        /// <summary>
        /// Sends a type query and then blocks the calling thread, yielding, until DataReceived
        /// clears startingGetType on OK or ERR, or InitializeFlags runs. It returns true either
        /// way. DataReceived must run on another thread for this loop to end, and Volatile.Read
        /// makes each pass read the current flag value.
        /// </summary>
        internal bool PingAddress(int newAddr)
        {
            if (_mComm == null || !_mComm.Connected || newAddr == -1)
                return false;

            startingGetType = true;

            string pingString = "1DL:CMD:" + _port + ":GETCFG:" + JalvirixDALI.GetAskTypeString(newAddr);

            _mComm.SendString(pingString, true);

            while (System.Threading.Volatile.Read(ref startingGetType)) System.Threading.Thread.Yield();

            return true;
        }

        public bool SetECGAddress(int newAddress, DALIScannedECG ecg, bool forceRandomAddress)
        {
            if (_mComm == null || !_mComm.Connected || newAddress == -1)
                return false;

            startingChgAddr = true;

            string chgAddrString;

            // Use Short Address because we have it
            if (ecg.shortAddr != -1 && !forceRandomAddress)
            {
                chgAddrString = "1DL:CMD:" + _port + ":SETSA:SA[" + ecg.shortAddr.ToString("X") + "];NEWSA[" + newAddress.ToString("X") + "];";
            }
            else // Use Random Address
            {
                // The random address is padded to six hex digits: 0xABC becomes "RA[000ABC]", and
                // newAddress 5 becomes "NEWSA[5]".
                chgAddrString = "1DL:CMD:" + _port + ":SETSA:RA[" + ecg.randomAddr.ToString("X").PadLeft(6,'0') + "];NEWSA[" + newAddress.ToString("X") + "];";
            }

            _mComm.SendString(chgAddrString, true);

            return true;
        }

        /// <summary>
        /// The fifth ':' field is split on ';' into short address, type index and random address,
        /// each read as hex. An index outside the array or non-hex text throws.
        /// </summary>
        private DALIScannedECG ParseScannedUnit(string line)
        {
            string[] fields = line.Split(':')[4].Split(';');
            DALIScannedECG newECG = new DALIScannedECG();

            int ecgShortAddr = Convert.ToInt32(JalvirixUtils.ParseParameter(fields[0]), 16);
            int ecgType = Convert.ToInt32(JalvirixUtils.ParseParameter(fields[1]), 16);
            int ecgRandomAddr = Convert.ToInt32(JalvirixUtils.ParseParameter(fields[2]), 16);

            newECG.shortAddr = ecgShortAddr;
            newECG.type = JalvirixDALI.GetRealTypeFromIndex(ecgType);
            newECG.randomAddr = ecgRandomAddr;

            // Short address 0xFF means the unit has none and is stored as -1, the same marker the
            // command methods refuse.
            if (newECG.shortAddr == 0xFF)
                newECG.shortAddr = -1;

            return newECG;
        }

        /// <summary>
        /// True while any operation is between its send and its result or failure.
        /// </summary>
        internal bool IsWaitingInfo()
        {
            if (isGetCfg || startingGetCfg)
                return true;

            if (isChgAddr || startingChgAddr)
                return true;

            if (isScanning || startingScan)
                return true;

            if (isGetStatus || startingGetStatus)
                return true;

            if (isSetCfg || startingSetCfg)
                return true;

            if (isWink || startingWink)
                return true;

            if (isGetType || startingGetType)
                return true;

            return false;
        }

        /// <summary>
        /// Abandons every pending operation without raising any event.
        /// </summary>
        internal void InitializeFlags()
        {
            // Init some flags
            isGetCfg = false;
            startingGetCfg = false;

            isChgAddr = false;
            startingChgAddr = false;

            isScanning = false;
            startingScan = false;

            isGetStatus = false;
            startingGetStatus = false;

            isSetCfg = false;
            startingSetCfg = false;

            isWink = false;
            startingWink = false;

            isGetType = false;
            startingGetType = false;
        }

        /// <summary>
        /// Flags are cleared locally, so a later BUSSCAN:END line is ignored and ScanFinished is
        /// not raised.
        /// </summary>
        internal void StopScan()
        {
            _mComm.SendString("1DL:CMD:" + _port + ":STOPBUSSCAN", true);

            isScanning = false;
            startingScan = false;
        }

        /// <summary>
        /// Internal messages start with "0" and the protocol prefix. COMMS=1 is sent only when
        /// enabled and DEBUG only for a level above zero, but both values are always stored on the
        /// connection.
        /// </summary>
        internal void EnableInternalTraffic(bool _commsEnabled, int _debugLevel)
        {
            var pref = JalvirixUtils.GetProtocolPrefix(_internalProtocol);
            if (_commsEnabled)
            {
                _mComm.SendString("0" + pref + ":COMMS=1", true);
            }

            if (_debugLevel > 0)
            {
                _mComm.SendString("0" + pref + ":DEBUG=" + _debugLevel, true);
            }

            _mComm.internalDebugLevel = _debugLevel;
            _mComm.internalCommsEnabled = _commsEnabled;
        }

        /// <summary>
        /// Returns the current settings through the out parameters so a caller can restore them
        /// later with EnableInternalTraffic. Off commands are sent only for settings that were on,
        /// and the values stored on the connection stay unchanged.
        /// </summary>
        internal void DisableInternalTraffic(out bool _commsEnabled, out int _debugLevel)
        {
            _commsEnabled = _mComm.internalCommsEnabled;
            _debugLevel = _mComm.internalDebugLevel;

            var pref = JalvirixUtils.GetProtocolPrefix(_internalProtocol);
            if (_mComm.internalCommsEnabled)
            {
                _mComm.SendString("0" + pref + ":COMMS=0", true);
            }

            if (_mComm.internalDebugLevel > 0)
            {
                _mComm.SendString("0" + pref + ":DEBUG=0", true);
            }
        }
    }
}
