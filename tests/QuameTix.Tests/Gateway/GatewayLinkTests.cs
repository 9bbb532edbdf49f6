using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using GatewayDevice;
using SelroTor;
using SelroTor.Enums;
using Xunit;

namespace QuameTix.Tests.Gateway
{
    /// <summary>
    /// V6CommObject against the gateway device stand-in on loopback. V6CommObject keeps its link in
    /// static fields, so these tests run one after the other.
    /// </summary>
    [Collection("Gateway link")]
    public class GatewayLinkTests : IDisposable
    {
        private const int Timeout = 30000;
        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "gw-" + Guid.NewGuid().ToString("N"));
        private readonly Device _device;
        private readonly V6CommObject _comm = new V6CommObject();
        private readonly List<string> _lines = new List<string>();
        private readonly ManualResetEventSlim _infoEnd = new ManualResetEventSlim();
        /// <summary>
        /// _connected and _refused are set by the two connection events, so a test can check which
        /// of the two happened.
        /// </summary>
        private readonly ManualResetEventSlim _connected = new ManualResetEventSlim();
        private readonly ManualResetEventSlim _refused = new ManualResetEventSlim();

        public GatewayLinkTests()
        {
            var settings = TestSupport.GatewaySettings("s3cret", _dataFolder);
            settings["APPNAME"] = "IBOX-KNX-DALI";
            settings["StoreSize"] = "300000";
            _device = TestSupport.StartGateway(settings);

            TestSupport.KeepLines(_comm, _lines, _infoEnd);
            _comm.ConnectionStablished += (s, e) => _connected.Set();
            _comm.ConnectionRefused += (s, e) => _refused.Set();
            _comm.ConnectionLoss += (s, e) => { };
        }

        public void Dispose()
        {
            TestSupport.StopGateway(_comm, _device, _dataFolder);
        }

        private void Connect(string password)
        {
            TestSupport.Connect(_comm, _device, password);
        }

        /// <summary>
        /// The bytes are random but seeded by size, so equal sizes give equal data. NoCompression
        /// keeps the archive a little larger than size: Zip(200000) gives over 200000 bytes, which
        /// takes more than one transfer block.
        /// </summary>
        private static byte[] Zip(int size)
        {
            var data = new byte[size];
            new Random(size).NextBytes(data);
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                using (var entry = zip.CreateEntry("project.ibmaps", CompressionLevel.NoCompression).Open())
                    entry.Write(data, 0, data.Length);
                return ms.ToArray();
            }
        }

        [Fact]
        public void LogsInThroughTheHandshakeAndGetsTheDeviceInfo()
        {
            Connect("s3cret");

            Assert.True(_connected.Wait(Timeout));
            // Both the connection event and the end of the INFO answer must arrive, and the INFO
            // lines must include the configured APPNAME.
            Assert.True(_infoEnd.Wait(Timeout));
            Assert.True(_comm.Connected);
            lock (_lines)
                Assert.Contains("INFO:APPNAME:IBOX-KNX-DALI", _lines);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            // A wrong password must raise ConnectionRefused and leave the link unconnected.
            Connect("wrong");

            Assert.True(_refused.Wait(Timeout));
            Assert.False(_connected.IsSet);
            Assert.False(_comm.Connected);
        }

        [Fact]
        public void ProjectSentComesBackTheSame()
        {
            Connect("s3cret");
            Assert.True(_infoEnd.Wait(Timeout));
            byte[] project = Zip(5000);
            var sent = new ManualResetEventSlim();
            byte[] received = null;
            var receivedEvent = new ManualResetEventSlim();
            _comm.ProjectSentOK += (s, e) => sent.Set();
            _comm.ProjectSentNOK += (s, e) => { };
            _comm.ProjectReceivedOK += (s, e) => { received = (byte[])s; receivedEvent.Set(); };
            _comm.IncrementSendData += (s, e) => { };
            _comm.IncrementReceiveData += (s, e) => { };

            _comm.SendProjectFile(project, "project.ibmaps", "comments");
            Assert.True(sent.Wait(Timeout));
            // The project is requested back only after ProjectSentOK, and the bytes received must
            // equal the archive sent.
            _comm.ReceivePROJFile();

            Assert.True(receivedEvent.Wait(Timeout));
            Assert.Equal(project, received);
        }

        [Fact]
        public void ConnectingAgainStopsTheEarlierReader()
        {
            Connect("s3cret");
            // The reader worker is a static field, so a second Connect on the same object replaces
            // it. The earlier worker is captured first so the test can check that it stops.
            FieldInfo reader = typeof(V6CommObject).GetField("tcpBakgroundWorker", BindingFlags.Static | BindingFlags.NonPublic);
            var earlier = (BackgroundWorker)reader.GetValue(null);

            Connect("s3cret");
            // A stopped reader leaves after its current read (up to ~1.3 s).
            Thread.Sleep(2500);

            Assert.False(earlier.IsBusy);
        }

        [Fact]
        public void ProjectTheDeviceRejectsIsNotReportedSent()
        {
            Connect("s3cret");
            Assert.True(_infoEnd.Wait(Timeout));
            object error = null;
            var notSent = new ManualResetEventSlim();
            bool sent = false;
            _comm.ProjectSentOK += (s, e) => sent = true;
            _comm.ProjectSentNOK += (s, e) => { error = s; notSent.Set(); };
            _comm.IncrementSendData += (s, e) => { };

            // Not a zip archive: the device answers PROJFILE:ERR after the transfer.
            _comm.SendProjectFile(new byte[3000], "project.ibmaps", "comments");

            Assert.True(notSent.Wait(Timeout));
            Assert.False(sent);
            Assert.Equal(DataSentError.ReconnectMessageNotReceived, error);
            lock (_lines)
                Assert.Contains("PROJFILE:ERR", _lines);
        }

        [Fact]
        public void TransferCutShortIsATransferError()
        {
            Connect("s3cret");
            Assert.True(_infoEnd.Wait(Timeout));
            object error = null;
            var notSent = new ManualResetEventSlim();
            _comm.ProjectSentNOK += (s, e) => { error = s; notSent.Set(); };
            _comm.ProjectSentOK += (s, e) => { };
            // The device goes away after the first block.
            _comm.IncrementSendData += (s, e) => _device.Dispose();

            _comm.SendProjectFile(Zip(200000), "project.ibmaps", "comments");

            Assert.True(notSent.Wait(Timeout));
            Assert.Equal(DataSentError.XModemTransferError, error);
        }
        [Fact]
        public void KeepAliveStartedWhileItSleepsRunsOnce()
        {
            Connect("s3cret");
            Assert.True(_infoEnd.Wait(Timeout));
            FieldInfo monitor = typeof(V6CommObject).GetField("_keepAliveMonitor", BindingFlags.Instance | BindingFlags.NonPublic);
            var running = (Thread)monitor.GetValue(_comm);

            // The monitor sleeps in 1.6 s steps between its keep-alives.
            _comm.StartKeepAlive();

            // Starting the keep-alive while it already runs must leave the same Thread object in
            // place rather than start a second monitor.
            Assert.Same(running, monitor.GetValue(_comm));
        }

        [Fact]
        public void SubscriberThatThrowsDoesNotBlockMessagesFromAnotherThread()
        {
            int calls = 0;
            // The subscriber throws only on its first call.
            _comm.NewCommMessage += (s, e) => { if (Interlocked.Increment(ref calls) == 1) throw new InvalidOperationException(); };
            _comm.ReceiveCallbackTCP("INFO:GWNAME:First");

            // After that throw on the test thread, a delivery from another thread must still reach
            // the subscriber and finish within 5 s, bringing the count to 2.
            var other = new Thread(() => _comm.ReceiveCallbackTCP("INFO:GWNAME:Second")) { IsBackground = true };
            other.Start();

            Assert.True(other.Join(5000));
            Assert.Equal(2, calls);
        }

        [Fact]
        public void DiscoveryAsksThisMachineAndTheDeviceAnswers()
        {
            // This separate device listens for discovery on UDP port 23, the port Discover is
            // given, and takes any free TCP port.
            var settings = new DeviceSettings();
            settings["Port"] = "0";
            settings["UdpPort"] = "23";
            settings["GWNAME"] = "Found";
            settings["DataFolder"] = _dataFolder;
            using (var device = new Device(settings))
            {
                device.Start();

                Assert.True(_comm.Discover("23"));

                Assert.True(_infoEnd.Wait(Timeout));
                _comm.StopDiscover();
                lock (_lines)
                    Assert.Contains(_lines, l => l.Contains("INFO:GWNAME:Found\r\n") && l.Contains("INFO:NETIP:127.0.0.1\r\n"));
            }
        }

        [Fact]
        public void WrongAdminPasswordLeavesAdminModeOff()
        {
            Connect("s3cret");
            Assert.True(_infoEnd.Wait(Timeout));
            AdminModeResult result;

            Assert.True(_comm.AskAdminModeKey());
            // A wrong admin password must leave AdminMode off, and the device must answer PWD:ERR.
            _comm.EnterAdminMode("PWD=wrong", out result);

            Assert.False(_comm.AdminMode);
            lock (_lines)
                Assert.Contains("PWD:ERR", _lines);
        }

        [Fact]
        public void WrongAdminPasswordIsReportedInvalid()
        {
            Connect("s3cret");
            Assert.True(_infoEnd.Wait(Timeout));
            AdminModeResult result;
            Assert.True(_comm.AskAdminModeKey());

            // The same wrong password must also make EnterAdminMode return false with INVALID_PWD
            // as its result.
            Assert.False(_comm.EnterAdminMode("PWD=wrong", out result));
            Assert.Equal(AdminModeResult.INVALID_PWD, result);
        }
    }
}
