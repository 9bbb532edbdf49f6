/*
 * Drives a DALI interface over a text link held in a V6CommObject by sending "1DL:CMD:<port>:..."
 * command strings and interpreting the reply lines that come back. Each operation (bus scan,
 * get/set configuration, status, type, address change, wink) uses a pair of flags: a starting flag
 * set when the request is sent and cleared by the "1DL:CMD:OK" or ":ERR" acknowledgement, and an
 * in-progress flag set on OK and cleared when the operation's final reply line arrives.
 * DataReceived is the single place where these flags advance. It also calls the Parse methods on
 * reply lines and raises the events that report results. Replies only reach DataReceived after
 * InitializeComms has attached it to the link. IsWaitingInfo and InitializeFlags read and reset
 * the shared flags.
 */
using QuameTix.JalvirixUtils;
using SelroTor;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace QuameTix.Protocols.DALI.External
{
    //Class that provides DALI communications
    public class DaliComm
    {
        /// <summary>
        /// Second field of every outgoing command and of the acknowledgement lines matched in
        /// DataReceived, for example "1DL:CMD:OK".
        /// </summary>
        private const string DALI_COMM_HEADER = "CMD";
        /// <summary>
        /// Link used for all commands; its NewCommMessage and ConnectionLoss events feed
        /// DataReceived and CommLossConnection, and the request methods return false without
        /// sending when it is null or not connected.
        /// </summary>
        private V6CommObject _mComm; // This is the last instance created of class V6CommObject
        /// <summary>
        /// Rebuilt empty when a scan OK acknowledgement arrives, filled by each BUSSCAN:SA reply,
        /// and replaced by a sorted list at BUSSCAN:END.
        /// </summary>
        private List<DaliScannedEcg> _scannedECGs;
        /// <summary>
        /// ECG passed to GetECGConfiguration or GetECGStatus; a configuration reply is parsed into
        /// this object.
        /// </summary>
        private DaliEcg readECG;
        /// <summary>
        /// Starting flags mean "request sent, acknowledgement pending"; the matching is-flags mean
        /// "acknowledged, final reply pending". Both halves of a pair count as busy in
        /// IsWaitingInfo.
        /// </summary>
        private bool isScanning, startingScan;
        private bool startingGetCfg, isGetCfg;
        private bool isSetCfg, startingSetCfg;
        private bool isGetStatus, startingGetStatus;
        private bool isGetType, startingGetType;
        private bool isChgAddr, startingChgAddr;
        private bool isWink, startingWink;
        // It is necessary to open a different port besides WebMAPS's one.
        private string _port;

        // local variable to save WiredMAPS live settings
        private Internal_Protocol _internalProtocol;

        // Event definition
        public event EventHandler ScanFinished;
        /// <summary>
        /// Events pass their payload as the sender argument: ScanFailed gets the ERR line,
        /// ScannedECG each parsed unit, ScanFinished the sorted list and GetCfgFinish the new
        /// DaliEcg.
        /// </summary>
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
        /// <summary>
        /// The sender is the short address as an int, and the status or type travels in
        /// MyEventArgs.
        /// </summary>
        public event EventHandler<MyEventArgs> GetStatusFinish;
        public event EventHandler GetStatusNOK;
        public event EventHandler GetTypeStart;
        public event EventHandler<MyEventArgs> GetTypeFinish;
        public event EventHandler GetTypeNOK;
        public event EventHandler WinkStart;
        public event EventHandler WinkFinish;
      

        /// <summary>
        /// Write-only; replaces the port token the constructor derived, which goes into every
        /// command after "1DL:CMD:" and is matched in bus scan replies.
        /// </summary>
        public string PortString
        {
            set { _port = value; }
        }

        /// <summary>
        /// Write-only; chooses the prefix that EnableInternalTraffic and DisableInternalTraffic get
        /// from ProtocolUtils.GetProtocolPrefix.
        /// </summary>
        public Internal_Protocol InternalProtocol
        {
            set { _internalProtocol = value; }
        }

        /// <summary>
        /// Uses the same test as the request methods, so true here means a request would be sent.
        /// </summary>
        public bool GetConnection
        {
            get
            {
                return (_mComm != null && _mComm.Connected);
            }
        }

        // Constructors
        public DaliComm(V6CommObject mComm, DaliPortType port)
        {
            _mComm = mComm;
            // The constructor attaches no handlers; InitializeComms must be called before replies
            // are processed.
            _port = JalvirixDali.GetPortTypeString(port);
        }

        // Function to add new comms to the WebComms handler
        internal void InitializeComms(V6CommObject mComm)
        {
            // The new link replaces the stored one; handlers on a previously stored link are not
            // detached here.
            _mComm = mComm;
            if (_mComm != null)
            {
                // Detaching before attaching means repeated calls leave one subscription per
                // handler, so a line is not handled twice.
                _mComm.NewCommMessage -= DataReceived;
                _mComm.ConnectionLoss -= CommLossConnection;
                _mComm.NewCommMessage += DataReceived;
                _mComm.ConnectionLoss += CommLossConnection;
            }
        }

        //Function to be called by clients to add communications
        internal void InitializeComms()
        {
            if (_mComm != null)
            {
                // Same re-subscription as the overload above, applied to the link already stored.
                _mComm.NewCommMessage -= DataReceived;
                _mComm.ConnectionLoss -= CommLossConnection;
                _mComm.NewCommMessage += DataReceived;
                _mComm.ConnectionLoss += CommLossConnection;
            }
        }

        //Function to be called by clients to remove communications
        internal void StopComms()
        {
            if (_mComm != null)
            {
                // After this no lines are parsed, so the flags keep whatever state they had;
                // InitializeFlags resets them.
                _mComm.NewCommMessage -= DataReceived;
                _mComm.ConnectionLoss -= CommLossConnection;
            }
        }

        //Function to handle new data received from the interface
        //Parameters :  s is the class which calls the function
        //              e passes the event arguments
        private void DataReceived(object s, System.EventArgs e)
        {
            //Variables declaration
            int i;
            // A chunk ending in CRLF yields a trailing empty string, which matches none of the
            // patterns below.
            String[] stringSeparators = new string[] { "\r\n" }; // Windows style line separator
            String[] lineas;
            string ECGString;
            //Begin
            lineas = s.ToString().Split(stringSeparators, StringSplitOptions.None);
            // Every line is tested against every section, so one line can advance several
            // operations: a "1DL:CMD:OK" while both startingScan and startingGetCfg are set moves
            // both into progress.
            for (i = 0; i < lineas.Length; i++)
            {
                #region Start&Stop Scan
                // Start BUS Scan ACK: 1DL:CMD:OK\r\n
                if (startingScan && lineas[i].Contains("1DL:" + DALI_COMM_HEADER + ":OK"))
                {
                    // The list is created only on the OK acknowledgement; BUSSCAN lines are
                    // accepted only after it because they require isScanning.
                    isScanning = true;
                    startingScan = false;
                    this._scannedECGs = new List<DaliScannedEcg>();
                }
                else if (startingScan && lineas[i].Contains("1DL:" + DALI_COMM_HEADER +":ERR"))
                {
                    startingScan = false;
                    isScanning = false;

                    // Send DALI Scan Error
                    ScanFailed(lineas[i], e);
                }

                // Start BUS Scan Reply: CMD:PORT1:BUSSCAN:SA[FF];01;EA47\r\n
                if (isScanning && lineas[i].Contains("CMD:" + _port + ":BUSSCAN:SA"))
                {
                    // A line that fails to parse is dropped and the scan carries on waiting for
                    // END.
                    if (ParseScannedUnit(lineas[i], out DaliScannedEcg scannedEcg))
                    {
                        this._scannedECGs.Add(scannedEcg);
                        ScannedECG(scannedEcg, e);
                    }
                }

                // Start BUS Scan End: CMD:PORT1:BUSSCAN:END\r\n
                if (isScanning && lineas[i].Contains("CMD:" + _port + ":BUSSCAN:END"))
                {
                    isScanning = false;
                    startingScan = false;

                    // Sort the list before sending it
                    this._scannedECGs = this._scannedECGs.OrderBy(x => x.shortAddr).ToList<DaliScannedEcg>();

                    // Send DALI Scan Finished
                    ScanFinished(this._scannedECGs, e);
                }
                #endregion

                #region READ/WRITE/PARSE ECGs

                // Start - Set Configuration ACK: 1DL:CMD:OK\r\n
                if (startingSetCfg && lineas[i].Contains("1DL:" + DALI_COMM_HEADER +":OK"))
                {
                    isSetCfg = true;
                    startingSetCfg = false;
                }
                //Ack NOT OK: 1DL:CMD:ERR\r\n
                else if (startingSetCfg && lineas[i].Contains("1DL:" + DALI_COMM_HEADER +":ERR"))
                {
                    isSetCfg = false;
                    startingSetCfg = false;

                    //Error ACK.
                    SetCfgNOK(null, e);
                }
                //Start - Get Configuration ACK OK\r\n
                else if (startingGetCfg && lineas[i].Contains("1DL:" + DALI_COMM_HEADER +":OK"))
                {
                    isGetCfg = true;
                    startingGetCfg = false;
                    GetCfgStart(null, e);
                }
                //Ack NOT OK: 1DL:CMD:ERR\r\n
                else if (startingGetCfg && lineas[i].Contains("1DL:" + DALI_COMM_HEADER +":ERR"))
                {
                    isGetCfg = false;
                    startingGetCfg = false;

                    //Error ACK.
                    GetCfgNOK(null, e);
                }
              
                //Get configuration reply: CMD:PORT1:GETCFG:SA[00]; P:00;G:01,02...;S:0=10,1=<NC>...
                if (isGetCfg == true && lineas[i].Contains(":GETCFG:"))
                {
                    // The reply is parsed into readECG, the object given to GetECGConfiguration;
                    // isGetCfg is cleared even when parsing fails, which ends the operation with
                    // neither GetCfgFinish nor GetCfgNOK.
                    if (ParseECGConfig(readECG, lineas[i], out DaliEcg daliEcg))
                    {
                        GetCfgFinish(daliEcg, e);
                    }

                    isGetCfg = false;
                    startingSetCfg = false;
                }

                // Set configuration reply: CMD:PORT1:SETCFG:OK\r\n
                if (isSetCfg && lineas[i].Contains(":SETCFG:"))
                {
                    SetCfgOK("", e);
                    isSetCfg = false;
                }
                #endregion

                #region READ ECG Status
                //Start - Get Status ACK OK\r\n
                else if (startingGetStatus && lineas[i].Contains("1DL:" + DALI_COMM_HEADER +":OK"))
                {
                    isGetStatus = true;
                    startingGetStatus = false;
                    GetStatusStart(null, e);
                }
                //Ack NOT OK: 1DL:CMD:ERR\r\n
                else if (startingGetStatus && lineas[i].Contains("1DL:" + DALI_COMM_HEADER +":ERR"))
                {
                    isGetStatus = false;
                    startingGetStatus = false;

                    //Error ACK.
                    GetStatusNOK(null, e);
                }
                // Status replies are also recognised only by ":GETCFG:", so while isGetCfg or
                // isGetType is set the same line also reaches those parsers; isGetStatus is
                // cleared whether or not parsing succeeds.
                if (isGetStatus == true && lineas[i].Contains(":GETCFG:"))
                {
                    // Placeholder for the ref argument; ParseECGStatus assigns it on every path
                    // that returns true, and the event is raised only then.
                    DaliStatusCode statusCode = DaliStatusCode.OK;
                    if (ParseECGStatus(lineas[i], ref statusCode, out int sa))
                    {
                        GetStatusFinish(sa, new MyEventArgs(statusCode));
                    }
                    isGetStatus = false;
                }
                #endregion

                #region READ ECG Type
                // Start - Get Type ACK OK\r\n
                else if (startingGetType && lineas[i].Contains("1DL:" + DALI_COMM_HEADER + ":OK"))
                {
                    isGetType = true;
                    startingGetType = false;
                    GetTypeStart(null, e);
                }
                //Ack NOT OK: 1DL:CMD:ERR\r\n
                else if (startingGetType && lineas[i].Contains("1DL:" + DALI_COMM_HEADER + ":ERR"))
                {
                    isGetType = false;
                    startingGetType = false;

                    //Error ACK.
                    GetTypeNOK(null, e);
                }
                // Type: RECEIVED(#5) - CMD:PORT1:GETCFG:SA[03];T[20]\r\n
                if (isGetType == true && lineas[i].Contains(":GETCFG:"))
                {
                    // Cleared before parsing, so a malformed type reply still ends the operation,
                    // with no event.
                    isGetType = false;
                    // Placeholder for the ref argument; ParseECGType assigns it on every path that
                    // returns true.
                    DaliTypeEcg typeECG = DaliTypeEcg.FLUORESCENT;
                    if (ParseECGType(lineas[i], ref typeECG, out int sa))
                    {
                        GetTypeFinish(sa, new MyEventArgs(typeECG));
                    }
                }
                #endregion

                #region Change SA
                //Start - Change address ACK OK\r\n
                if (startingChgAddr && lineas[i].Contains("1DL:" + DALI_COMM_HEADER +":OK"))
                {
                    // The OK acknowledgement only moves the change into progress; ChgAddressFinish
                    // waits for a line containing ":SETSA:".
                    isChgAddr = true;
                    startingChgAddr = false;
                    //SA: CMD:PORT1:SETSA:OK\r\n
                }
                //Ack NOT OK: 1DL:CMD:ERR\r\n
                else if (startingChgAddr && lineas[i].Contains("1DL:" + DALI_COMM_HEADER +":ERR"))
                {
                    isChgAddr = false;
                    startingChgAddr = false;
                    ChgAddressNOK(null, e);
                }
                else
                {
                    // Sits in the else branch, so the reply is looked for only on lines that were
                    // not an acknowledgement for this operation.
                    if (isChgAddr == true && lineas[i].Contains(":SETSA:") == true)
                    {
                        isChgAddr = false;
                        startingChgAddr = false;

                        ChgAddressFinish(null, e);
                    }

                }
                #endregion

                #region WINK ECG
                // Start - WINK ACK: 1DL:CMD:OK\r\n
                if (startingWink && lineas[i].Contains("1DL:" + DALI_COMM_HEADER +":OK"))
                {
                    // Both the OK and the ERR acknowledgement raise WinkStart; only OK sets
                    // isWink, which is needed before WinkFinish can fire.
                    isWink = true;
                    startingWink = false;
                    WinkStart(null, e);
                }
                else if (startingWink && lineas[i].Contains("1DL:" + DALI_COMM_HEADER +":ERR"))
                {
                    isWink = false;
                    startingWink = false;
                    WinkStart(null, e);
                }
                // Stop - WINK: 1DL:CMD:WINK:OK\r\n
                else if (isWink && lineas[i].Contains(":WINK:OK"))
                {
                    isWink = false;
                    startingWink = false;
                    WinkFinish(null, e);
                }
                else if (isWink && lineas[i].Contains(":WINK:ERR"))
                {
                    // A ":WINK:ERR" line ends the wink without raising any event.
                    isWink = false;
                    startingWink = false;
                }
                #endregion
            }
        }

        //Function to check if the Scan is in progress
        internal bool IsScanning()
        {
            // Reports a scan from the moment it is requested until the END line, an ERR
            // acknowledgement or StopScan.
            if (isScanning == true || startingScan == true)
                return true;
            else
                return false;
        }

        //Function to EXTRACT data from FROM OK-Configuration-Info string
        //Returns true if successful, false otherwise
        public bool ParseECGConfig(DaliEcg readECG, string line, out DaliEcg newECG)
        {
            // Any exception, for example a first segment with fewer than five colon-separated
            // fields, is logged and gives false with newECG null.
            try
            {
                // CMD:PORT1:SETCFG:01 - ping data
                // :SA[00];P:00;G:01,02; - info
                if (string.IsNullOrEmpty(line))
                {
                    newECG = null;
                    return false;
                }

                // Check if the device is or not in the gateway configuration
                // CMD:PORT1:GETCFG:SA[FF]; P:00;G:01,02,03,04,05,06,07,08,09,0A,0B,0C,0D,0E,0F;S:0=00,1=05,2=0C,3=FF,4=FF,5=FF,6=FF,7=FF,8=FF,9=FF,10=FF,11=FF,12=FF,13=FF,14=FF,15=FF\r\n

                string[] dataSplit = line.Split(new char[] { ';' });

                // The short address comes from the fifth colon-separated field of the first ';'
                // segment, via ParseParameter, read as hex: a parsed value of "1A" gives 26.
                if (!int.TryParse(dataSplit[0].Split(new char[] { ':' })[4].ParseParameter(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int sa))
                {
                    JalvirixLog.WriteError(String.Format(Properties.Resources.error_parseECGConfig, line));
                    newECG = null;
                    return false;
                }
                // This mutates the caller's object; scenes are reset first, so scenes from an
                // earlier read do not survive unless the reply lists them again.
                readECG.addr = sa;
                readECG.scenes = new List<DaliScene>();

                // Later segments are applied in line order by their first letter (P, G or S);
                // segments starting with anything else are ignored.
                for (int i = 1; i < dataSplit.Length; i++)
                {
                    if (dataSplit[i].StartsWith("P"))
                    {
                        //This is the definitive PING response
                        readECG = JalvirixDali.UpdateECGConfigWithParam(readECG, dataSplit[i]);
                    }
                    else if (dataSplit[i].StartsWith("G"))
                    {
                        //This is the group info
                        readECG = JalvirixDali.UpdateECGConfigWithGroup(readECG, dataSplit[i]);
                    }
                    else if (dataSplit[i].StartsWith("S"))
                    {
                        //This is the scene info
                        readECG = JalvirixDali.UpdateECGConfigWithScene(readECG, dataSplit[i]);
                    }
                }
                // The result is a new DaliEcg constructed from the updated readECG, and that new
                // object is what GetCfgFinish carries.
                newECG = new DaliEcg(readECG);
                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(String.Format(Properties.Resources.error_parseECGConfig, line), e);
                newECG = null;
                return false;
            }
        }

        //Function to can EXTRACT the ECG Stauts
        //Returns true if successful, false otherwise
        public bool ParseECGStatus(string line, ref DaliStatusCode statusCode, out int sa)
        {
            try
            {
                // Assigned first so the out value is 0 on every early return.
                sa = 0;
                // ctrlGear        LastLB,   FailLB,   LastLS,   FaiLS
                // CMD:PORT1:GETCFG:SA[01]; LB[FF],LB![FE],LS[FF],LS![FE];
                if (string.IsNullOrEmpty(line) || line.Split(';').Count() == 0)
                {
                    return false;
                }

                // Parse first parameter: SA
                if (!int.TryParse(line.Split(';')[0].Split(':')[4].ParseParameter(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out sa))
                {
                    JalvirixLog.WriteError(String.Format(Properties.Resources.error_parseECGStatus, line));
                    return false;
                }

                if (line.Split(';').Count() > 1)
                {
                    // Only the second ';' segment is passed to ParseStatusString; any further
                    // segments are ignored. A line with no second segment yields NOT_AVAILABLE.
                    statusCode = JalvirixDali.ParseStatusString(line.Split(';')[1]);
                }
                else
                {
                    statusCode = DaliStatusCode.NOT_AVAILABLE;
                }

                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(String.Format(Properties.Resources.error_parseECGStatus, line), e);
                sa = 0;
                return false;
            }
        }

        //Function to can EXTRACT the ECG Type
        //Returns true if successful, false otherwise
        //Sample TYPE: CMD:PORT1:GETCFG:SA[02];T[20]\r\n
        //           : CMD:PORT1:GETCFG:SA[11];T[00]\r\n
        public bool ParseECGType(string line, ref DaliTypeEcg typeCode, out int sa)
        {
            try
            {
                // Assigned first so the out value is 0 on every early return.
                sa = 0;
                if (string.IsNullOrEmpty(line) || line.Split(';').Count() == 0)
                {
                    return false;
                }

                // Parse first parameter: SA
                if (!int.TryParse(line.Split(';')[0].Split(':')[4].ParseParameter(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out sa))
                {
                    JalvirixLog.WriteError(String.Format(Properties.Resources.error_parseECGType, line));
                    return false;
                }

                // Only the second segment is used, for example "T[20]"; without one the type is
                // UNKNOWN rather than a failure.
                if (line.Split(';').Count() > 1)
                {
                    //CMD:PORT1:GETCFG:SA[12];T[01]
                    typeCode = JalvirixDali.ParseTypeString(line.Split(';')[1]);
                }
                else
                {
                    typeCode = DaliTypeEcg.UNKNOWN;
                }

                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(String.Format(Properties.Resources.error_parseECGType, line), e);
                sa = 0;
                return false;
            }
        }

        //Function that handles a connection Loss
        private void CommLossConnection(object sender, EventArgs e)
        {
            sender.ToString();

            // On connection loss the link is disconnected; the operation flags are left as they
            // are, so IsWaitingInfo can still report true until InitializeFlags runs.
            if (_mComm != null)
            {
                _mComm.Disconnect();
            }
        }

        //Function to start the Bus Scan
        public bool StartScan(DaliPortType portType)
        {
            if (_mComm == null || !_mComm.Connected)
            {
                return false;
            }

            // The port comes from the argument here, but scan replies are matched against _port,
            // so replies only count when the two strings agree.
            string sendMessage = "1DL:" + DALI_COMM_HEADER +":"+ JalvirixDali.GetPortTypeString(portType) + ":BUSSCAN";

            // Set before sending, so an acknowledgement raised while SendString is still running
            // is matched.
            startingScan = true;
            _mComm.SendString(sendMessage, true);

            return true;
        }

        //Function to set ECG Configuration
        public bool SendECGConfiguration(DaliEcg ecg)
        {
            // An address of -1 means the ECG has no short address; no request is sent for it.
            if (_mComm == null || !_mComm.Connected || ecg.addr == -1)
            {
                return false;
            }

            // Completion comes through DataReceived: SetCfgNOK on an ERR acknowledgement, SetCfgOK
            // on the later SETCFG line.
            startingSetCfg = true;
            String toSend = "1DL:" + DALI_COMM_HEADER +":" + _port + ":SETCFG:" + JalvirixDali.GetAllParamsString(ecg);
            _mComm.SendString(toSend, true);

            return true;
        }

        //Funtion to get ECG Configuration
        public bool GetECGConfiguration(DaliEcg ecg)
        {
            if (_mComm == null || !_mComm.Connected || ecg.addr == -1)
            {
                return false;
            }

            startingGetCfg = true;
            // Stored so the reply can be parsed into this object; a later GetECGStatus call
            // overwrites it.
            readECG = ecg;

            String toSend = "1DL:" + DALI_COMM_HEADER +":" + _port + ":GETCFG:" + JalvirixDali.GetAskParamsString(ecg);
            _mComm.SendString(toSend, true);
            return true;
        }

        //Function to check every ECG status
        public bool GetECGStatus(DaliEcg ecg)
        {
            if (_mComm == null || !_mComm.Connected || ecg.addr == -1)
            {
                return false;
            }

            // Set start flag.
            startingGetStatus = true;
            // Stored like a configuration request, although the status parser reads only the
            // address from the reply.
            readECG = ecg;

            // CMD:PORT1:GETCFG:SA[FF];LB;LS
            String toSend = "1DL:" + DALI_COMM_HEADER +":" + _port + ":GETCFG:" + JalvirixDali.GetAskStatusString(ecg);
            _mComm.SendString(toSend, true);

            return true;
        }

        //Function to get ECG Type
        public bool GetECGType(DaliScannedEcg ecg)
        {
            // If not connected do nothing
            if (_mComm == null || !_mComm.Connected || ecg.shortAddr == -1)
            {
                return false;
            }

            // Set start flag.
            startingGetType = true;

            // readECG is not set for type requests; the reply carries the address that
            // GetTypeFinish reports.
            String toSend = "1DL:" + DALI_COMM_HEADER +":" + _port + ":GETCFG:" + JalvirixDali.GetAskTypeString(ecg);
            _mComm.SendString(toSend, true);

            return true;
        }

        //Function to blink ECG with a certain adddress
        public bool WinkECG(DaliEcg ecg)
        {
            // The address is sent in hex without padding: 10 becomes "A" and 255 becomes "FF".
            if (_mComm == null || !_mComm.Connected || ecg.addr == -1)
            {
                return false;
            }

            // CMD:PORT1:WINK:SA[FF]
           _mComm.SendString("1DL:" + DALI_COMM_HEADER +":" + _port + ":WINK:SA[" + ecg.addr.ToString("X") + "]", true);

            // Set start flag.
            startingWink = true;

            return true;
        }

        //Function to blink ECG with a certain adddress
        public bool WinkECG(DaliScannedEcg ecg)
        {
            // Same as the DaliEcg overload, but uses the scanned unit's short address.
            if (_mComm == null || !_mComm.Connected || ecg.shortAddr == -1)
            {
                return false;
            }

            // CMD:PORT1:WINK:SA[FF]
            _mComm.SendString("1DL:" + DALI_COMM_HEADER +":" + _port + ":WINK:SA[" + ecg.shortAddr.ToString("X") + "]", true);

            // Set start flag.
            startingWink = true;

            return true;
        }

        //Function to ping an ECG in the LINE
        internal bool PingAddress(int newAddr)
        {
            if (_mComm == null || !_mComm.Connected || newAddr == -1)
            {
                return false;
            }

            startingGetType = true;
            String toSend = "1DL:" + DALI_COMM_HEADER +":" + _port + ":GETCFG:" + JalvirixDali.GetAskTypeString(newAddr);
            _mComm.SendString(toSend, true);

            // Blocks the calling thread until DataReceived clears startingGetType on the OK or ERR
            // acknowledgement; Volatile.Read makes each pass see the write from the thread
            // delivering messages. Only the acknowledgement is awaited, not the type reply.
            do
            {
                System.Threading.Thread.Yield();
            } while (System.Threading.Volatile.Read(ref startingGetType));

            return true;
        }

        //Function to send a new ECG address to the unit.
        public bool SetECGAddress(int newAddress, DaliScannedEcg ecg, bool forceRandomAddress)
        {
            if (_mComm == null || !_mComm.Connected || newAddress == -1)
            {
                return false;
            }

            // Set before either branch sends, so the acknowledgement of either command form is
            // recognised.
            startingChgAddr = true;

            // The short address is used unless it is -1 or a random address is forced: short
            // address 3 and new address 12 give "SETSA:SA[3];NEWSA[C];".
            if (ecg.shortAddr != -1 && !forceRandomAddress)
            {
                //CMD:PORT1:SETSA:SA[00];NEWSA[01]
                string cmd = "1DL:" + DALI_COMM_HEADER +":" + _port + ":SETSA:SA[" + ecg.shortAddr.ToString("X") + "];NEWSA[" + newAddress.ToString("X") + "];";
                _mComm.SendString(cmd, true);
            }
            else
            {
                //CMD:PORT1:SETSA:RA[00D7A1];NEWSA[01]
                string cmd = "1DL:" + DALI_COMM_HEADER +":" + _port + ":SETSA:RA[" + ecg.randomAddr.ToString("X").PadLeft(6, '0') + "];NEWSA[" + newAddress.ToString("X") + "];";
                _mComm.SendString(cmd, true);
            }

            return true;
        }

        //Function to can EXTRACT the scanned Stauts
        //Returns true if successful, false otherwise
        //For example: CMD:PORT1:BUSSCAN:SA[FF];01;EA47\r\n
        public bool ParseScannedUnit(string line, out DaliScannedEcg scannedECG)
        {
            try
            {
                // Created up front, so a false return from the checks below still yields an empty
                // unit; only the exception path returns null.
                scannedECG = new DaliScannedEcg();

                // FF[0] Type[01] Rnd[03]
                // CMD:PORT1:BUSSCAN:SA[FF];01;EA47\r\n
                if (string.IsNullOrEmpty(line))
                {
                    return false;
                }

                // The fifth colon field is split on ';' into short address, type index and random
                // address; fewer than three parts is rejected.
                string[] dataSplit = line.Split(new char[] { ':' })[4].Split(new char[] { ';' });

                if (dataSplit.Count() < 3)
                {
                    return false;
                }

                // Parse first parameter: SA
                if (!int.TryParse(dataSplit[0].ParseParameter(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int tmp))
                {
                    JalvirixLog.WriteError(String.Format(Properties.Resources.error_parseScannedUnit, line));
                    return false;
                }

                scannedECG.shortAddr = tmp;
                // Type
                scannedECG.type = JalvirixDali.GetRealTypeFromIndex(Convert.ToInt32(dataSplit[1].ParseParameter(), 16));

                // Parse 3rd parameter: Rnd
                if (!int.TryParse(dataSplit[2].ParseParameter(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tmp))
                {
                    JalvirixLog.WriteError(String.Format(Properties.Resources.error_parseScannedUnit, line));
                    return false;
                }

                scannedECG.randomAddr = tmp;

                // In case it is not an assigned ECG -1 in the Short Address
                if (scannedECG.shortAddr == 255)
                {
                    scannedECG.shortAddr = -1;
                }

                return true;
            }
            catch (Exception e)
            {
                scannedECG = null;
                JalvirixLog.WriteError(String.Format(Properties.Resources.error_parseScannedUnit, line), e);
                return false;
            }
        }

        //Function to check if waiting for a response from the interface
        internal bool IsWaitingInfo()
        {
            // True while any operation is between its request and its final reply line.
            if (isGetCfg == true || startingGetCfg == true)
                return true;
            if (isChgAddr == true || startingChgAddr == true)
                return true;
            if (isScanning == true || startingScan == true)
                return true;
            if (isGetStatus == true || startingGetStatus == true)
                return true;
            if (isSetCfg == true || startingSetCfg == true)
                return true;
            if (isWink == true || startingWink == true)
                return true;
            if (isGetType == true || startingGetType == true)
                return true;
            return false;
        }

        //Function to initice DALI values for each comms opened
        internal void InitializeFlags()
        {
            // Clears all fourteen operation flags; the scanned list and readECG are left as they
            // are.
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

        //Function to stop Scanning
        internal void StopScan()
        {
            // CMD:PORT1:STOPBUSSCAN
            _mComm.SendString("1DL:" + DALI_COMM_HEADER +":" + _port + ":STOPBUSSCAN", true);
            // Cleared straight after sending, so a later BUSSCAN:END is ignored and ScanFinished
            // is not raised for this scan.
            isScanning = false;
            startingScan = false;
        }

        internal void EnableInternalTraffic(bool _commsEnabled, int _debugLevel)
        {
            // COMMS=1 is sent only when enabling and DEBUG only for a level above 0; passing false
            // and 0 sends nothing.
            string protocol = ProtocolUtils.GetProtocolPrefix(_internalProtocol);

            if (_commsEnabled)
            {
                _mComm.SendString("0" + protocol + ":COMMS=1", true);
            }

            if (_debugLevel > 0)
            {
                _mComm.SendString("0" + protocol + ":DEBUG=" + _debugLevel.ToString(), true);
            }

            // internal copy - Used to disable when needed
            _mComm.internalDebugLevel = _debugLevel;
            // Both values are stored on the link even when nothing was sent, so
            // DisableInternalTraffic knows what to switch off.
            _mComm.internalCommsEnabled = _commsEnabled;
        }

        internal void DisableInternalTraffic(out bool _commsEnabled, out int _debugLevel)
        {
            // The stored settings are handed back before anything is sent, in the same form
            // EnableInternalTraffic takes; the stored values themselves are not changed here.
            _commsEnabled = _mComm.internalCommsEnabled;
            _debugLevel = _mComm.internalDebugLevel;

            string protocol = ProtocolUtils.GetProtocolPrefix(_internalProtocol);

            // Only settings that are recorded as on get an off command: comms enabled sends
            // COMMS=0, and a debug level above 0 sends DEBUG=0.
            if (_mComm.internalCommsEnabled)
            {
                _mComm.SendString("0" + protocol + ":COMMS=0", true);
            }

            if (_mComm.internalDebugLevel > 0)
            {
                _mComm.SendString("0" + protocol + ":DEBUG=0", true);
            }
        }
    }
}
