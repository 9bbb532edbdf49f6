/*
 * Starts a gateway on loopback whose bus replies come from three scripted lines written to a
 * temporary folder, connects a V6CommObject to it as admin, and drives a DaliComm on port A
 * through a scan and an address change. xUnit creates a new instance for each test, so the
 * constructor's start and connect, and the stop in Dispose, run around every Fact. The scripted
 * lines report two units on the scan and an OK for setting the short address of the unit with
 * random address 3C1200.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GatewayDevice;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using SelroTor;
using SelroTor.Enums;
using Xunit;

namespace QuameTix.Tests.Dali
{
    /// <summary>
    /// DALI discovery against the gateway device stand-in on loopback: the bus scan finds the
    /// units the gateway reports, and a unit without short address gets one by its random address.
    /// </summary>
    [Collection("Gateway link")]
    public class DaliGatewayTests : IDisposable
    {
        /// <summary>
        /// Milliseconds allowed for each wait on the connection, the scan and the address change.
        /// </summary>
        private const int Timeout = 30000;
        /// <summary>
        /// Each instance gets a fresh folder, so the scripted bus files of one test never reach
        /// another; the folder is passed to StopGateway on dispose.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "dali-" + Guid.NewGuid().ToString("N"));
        private readonly Device _device;
        private readonly V6CommObject _comm = new V6CommObject();

        public DaliGatewayTests()
        {
            string bus = TestSupport.WriteBusDevices(_folder, new[]
            {
                "1DL A:BUSSCAN * SA[00];T[01];RA[00EA47]",
                "1DL A:BUSSCAN * SA[FF];T[06];RA[3C1200]",
                "1DL A:SETSA RA[3C1200] OK"
            });
            _device = TestSupport.StartGateway(TestSupport.GatewaySettings("admin", _folder, bus));

            ManualResetEventSlim connected = new ManualResetEventSlim();
            _comm.NewCommMessage += (s, e) => { };
            _comm.ConnectionStablished += (s, e) => connected.Set();
            _comm.ConnectionRefused += (s, e) => { };
            _comm.ConnectionLoss += (s, e) => { };
            TestSupport.Connect(_comm, _device, "admin");
            // Only the ConnectionStablished handler does any work, and it releases this wait, so a
            // refused or lost connection ends in a failed assertion after the timeout rather than
            // in an exception.
            Assert.True(connected.Wait(Timeout));
        }

        public void Dispose()
        {
            TestSupport.StopGateway(_comm, _device, _folder);
        }

        [Fact]
        public void ScanFindsTheUnitsAndAUnitGetsAShortAddress()
        {
            DaliComm dali = new DaliComm(_comm, DaliPortType.A);
            dali.InitializeComms(_comm);
            List<DaliScannedEcg> found = null;
            ManualResetEventSlim scanned = new ManualResetEventSlim();
            dali.ScannedECG += (s, e) => { };
            dali.ScanFailed += (s, e) => scanned.Set();
            // ScanFailed also releases the wait but leaves found null, so a failed scan shows up
            // as the NotNull assertion failing.
            dali.ScanFinished += (s, e) => { found = (List<DaliScannedEcg>)s; scanned.Set(); };

            Assert.True(dali.StartScan(DaliPortType.A));
            Assert.True(scanned.Wait(Timeout));

            Assert.NotNull(found);
            Assert.Equal(2, found.Count);
            // Sorted by short address: the unit without one first.
            Assert.Equal(-1, found[0].shortAddr);
            Assert.Equal(DaliTypeEcg.LED, found[0].type);
            Assert.Equal(0x3C1200, found[0].randomAddr);
            Assert.Equal(0, found[1].shortAddr);
            Assert.Equal(DaliTypeEcg.EMERGENCY, found[1].type);

            ManualResetEventSlim changed = new ManualResetEventSlim();
            dali.ChgAddressNOK += (s, e) => { };
            dali.ChgAddressFinish += (s, e) => changed.Set();
            // The new address goes to found[0], the unit with random address 3C1200, which is the
            // one the scripted SETSA line answers.
            Assert.True(dali.SetECGAddress(JalvirixDali.GetMinAddress(found, 0), found[0], false));
            Assert.True(changed.Wait(Timeout));
            dali.StopComms();
        }

        [Fact]
        public void ScanStartsWhenTheReplyComesAtOnce()
        {
            DaliComm dali = new DaliComm(_comm, DaliPortType.A);
            dali.InitializeComms(_comm);
            ManualResetEventSlim scanned = new ManualResetEventSlim();
            dali.ScannedECG += (s, e) => { };
            dali.ScanFailed += (s, e) => { };
            dali.ScanFinished += (s, e) => scanned.Set();
            // The command goes out, and its whole reply is handed up, before StartScan's own send returns.
            bool finishedInSend = false;
            _comm.ShowConsole += (s, e) =>
            {
                _comm.SendString((string)s);
                // Blocking here keeps StartScan inside its send, so the wait succeeds only if
                // DaliComm finishes the scan from a reply handed up re-entrantly.
                finishedInSend = scanned.Wait(Timeout);
            };

            Assert.True(dali.StartScan(DaliPortType.A));
            Assert.True(finishedInSend);
            dali.StopComms();
        }
    }
}
