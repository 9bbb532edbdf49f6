using System;
using System.IO;
using System.Net;
using Xunit;

namespace QuameTix.Tests.Gateway
{
    /// <summary>
    /// JalvirixServer, as frmMain calls it after connecting, against the web service stand-in
    /// (tests App.config: WebServiceAddress).
    /// </summary>
    [Collection("WinForms")]
    public class FirmwareFromServerTests : IDisposable
    {
        private static readonly string Site = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site");
        private readonly HttpListener _service = WebService.Program.Start(18085, Site);

        public void Dispose()
        {
            _service.Close();
        }

        [Fact]
        public void NewerFirmwareIsOfferedAndDownloaded()
        {
            var server = new JalvirixServer();
            Version offered = null;
            server.FirmwareAvailable += (s, e) =>
            {
                offered = (Version)s;
                // The event's sender is the offered version and its first argument is the
                // FirmwareResult; the download is started from inside the handler, and the bytes
                // are later compared with the served file.
                server.DownloadFirmwareFromServer((Version)s, (FirmwareResult)e.Args[0]);
            };
            string outputFile;

            Assert.True(server.DownloadFirmwareIfNeed("IBOX-KNX-DALI", "1.2.0.0", "0", out outputFile, false, true));

            Assert.Equal(new Version(1, 3, 0, 0), offered);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Site, "firmware", "IBOX-KNX-DALI_1.3.0.0.bin")), File.ReadAllBytes(server.OutputFile));
        }

        [Fact]
        public void DeviceUpToDateGetsNoFirmware()
        {
            var server = new JalvirixServer();
            bool offered = false;
            server.FirmwareAvailable += (s, e) => offered = true;
            string outputFile;

            Assert.False(server.DownloadFirmwareIfNeed("IBOX-KNX-DALI", "1.3.0.0", "0", out outputFile, false, true));

            Assert.False(offered);
            Assert.Equal("", outputFile);
        }
    }
}
