/*
 * Checks the XModem 1K transfer end to end over a real loopback TCP connection. Connect builds the
 * two socket ends and Over wraps one end in an XModem. Each test runs the receiver on a pool
 * thread while the sending side runs on the test thread, because both calls block until the
 * transfer ends. One test sends through XModem itself; the other plays the device by hand and
 * writes the wire bytes directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using SelroTor.XModem;
using Xunit;

namespace QuameTix.Tests.SelroTor
{
    public class XModemTests
    {
        // Two ends of one loopback TCP connection, each with the stream objects V6CommObject hands to XModem.
        private static (TcpClient, TcpClient) Connect()
        {
            // Port 0 lets the system pick a free port; the listener stops after its one accept
            // because no second connection is wanted.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            TcpClient client = new TcpClient();
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            TcpClient server = listener.AcceptTcpClient();
            listener.Stop();
            return (client, server);
        }

        private static XModem Over(TcpClient tcp)
        {
            NetworkStream stream = tcp.GetStream();
            return new XModem(stream, new StreamReader(stream), tcp);
        }

        [Fact]
        public async Task Transfer_over_loopback_delivers_the_same_bytes()
        {
            (TcpClient sender, TcpClient receiver) = Connect();
            byte[] data = new byte[2500];
            new Random(7).NextBytes(data);

            Task<byte[]> receive = Task.Run(() => Over(receiver).XModemReceive(true, data.Length));
            XmodemResult result;
            int packets = Over(sender).XmodemTransmit(data, data.Length, true, out result);
            byte[] received = await receive;

            Assert.Equal(XmodemResult.OK, result);
            // 2500 bytes need ceil(2500 / 1024) = 3 blocks of 1024 bytes, and the third carries
            // 2500 - 2048 = 452 bytes of data.
            Assert.Equal(3, packets);
            // The last 1K block is padded; V6CommObject cuts the file at the announced size.
            Assert.Equal(3 * 1024, received.Length);
            Assert.Equal(data, received.Take(data.Length));
            sender.Close();
            receiver.Close();
        }

        [Fact]
        public async Task Transfer_cut_short_gives_no_file()
        {
            (TcpClient device, TcpClient receiver) = Connect();
            Task<byte[]> receive = Task.Run(() => Over(receiver).XModemReceive(true, 4096));

            // The device answers the 'C' with one good block, then the link drops.
            NetworkStream stream = device.GetStream();
            Assert.Equal('C', stream.ReadByte());
            // An XModem 1K block is the start byte, block number 1 and its complement 0xFE, 1024
            // payload bytes (left zero here), then the CRC with its high byte first: 3 + 1024 + 2
            // = 1029 bytes.
            byte[] packet = new byte[1029];
            packet[0] = 0x02;
            packet[1] = 1;
            packet[2] = 0xFE;
            ushort crc = Crc16.CRC16_ccitt(packet, 3, 1024);
            packet[1027] = (byte)(crc >> 8);
            packet[1028] = (byte)crc;
            stream.Write(packet, 0, packet.Length);
            Assert.Equal(0x06, stream.ReadByte());
            device.Close();

            // The receiver asked for 4096 bytes but got only one 1024-byte block before the close,
            // so it returns null instead of a partial file.
            Assert.Null(await receive);
            receiver.Close();
        }
    }
}
