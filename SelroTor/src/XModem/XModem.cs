using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;

namespace SelroTor.XModem
{
    /// <summary>
    /// XMODEM-1K sender and receiver with CRC-16/CCITT, over the serial port or the TCP stream of a
    /// V6CommObject. The receiver asks for CRC mode with 'C'; every block carries its number, the
    /// number's complement, the data padded with CTRL-Z and the CRC, high byte first.
    /// </summary>
    public class XModem
    {
        private const byte SOH = 0x01;
        private const byte STX = 0x02;
        private const byte EOT = 0x04;
        private const byte ACK = 0x06;
        private const byte NAK = 0x15;
        private const byte CAN = 0x18;
        private const byte CTRLZ = 0x1A;
        private const byte CRC_REQUEST = (byte)'C';

        private const int MAX_RETRANS = 25;
        private const int SYNC_RETRIES = 16;
        private const int EOT_RETRIES = 10;

        private const int MILISECONDS_SYNC = 2000;
        private const int MILISECONDS_ANSWER = 5000;
        private const int MILISECONDS_BYTE = 1000;
        private const int MILISECONDS_FLUSH = 500;

        /// <summary>
        /// Raised after each block the receiver acknowledged. The sender is the number of blocks sent.
        /// </summary>
        public event EventHandler PacketSent;
        /// <summary>
        /// Raised after each new block received. The sender is the number of blocks received.
        /// </summary>
        public event EventHandler PacketReceived;

        private readonly SerialPort _serialPort;
        private readonly NetworkStream _netStream;
        private readonly StreamReader _streamReader;
        private readonly TcpClient _tcpClient;

        public XModem(SerialPort serialPort)
        {
            if (serialPort == null)
                throw new ArgumentNullException("serialPort");
            _serialPort = serialPort;
        }

        public XModem(NetworkStream netStream, StreamReader streamReader, TcpClient tcpClient)
        {
            if (netStream == null || tcpClient == null)
                throw new ArgumentNullException(netStream == null ? "netStream" : "tcpClient");
            _netStream = netStream;
            _streamReader = streamReader;
            _tcpClient = tcpClient;
        }

        /// <summary>
        /// Sends the first <paramref name="size"/> bytes of <paramref name="data"/>.
        /// </summary>
        /// <returns>The number of blocks sent, or -1 when the transfer failed (see result).</returns>
        public int XmodemTransmit(byte[] data, int size, bool use1k, out XmodemResult result)
        {
            int blockSize = use1k ? 1024 : 128;
            byte[] packet = new byte[blockSize + 5];
            byte packetNumber = 1;
            int bytesSent = 0;
            int packets = 0;
            try
            {
                DiscardReaderBuffer();

                // The receiver starts the transfer by asking for CRC mode. Other bytes, such as the
                // end of a text line, are skipped while waiting.
                bool synchronized = false;
                Stopwatch syncWatch = Stopwatch.StartNew();
                while (!synchronized && syncWatch.ElapsedMilliseconds < SYNC_RETRIES * MILISECONDS_SYNC)
                {
                    int c = ReadByte(MILISECONDS_SYNC);
                    if (c == CRC_REQUEST)
                        synchronized = true;
                    else if (c == CAN && ReadByte(MILISECONDS_BYTE) == CAN)
                    {
                        WriteByte(ACK);
                        result = XmodemResult.ERROR_CANCELREMOTE;
                        return -1;
                    }
                }
                if (!synchronized)
                {
                    Cancel();
                    result = XmodemResult.ERROR_SYNC;
                    return -1;
                }

                while (bytesSent < size)
                {
                    int count = Math.Min(blockSize, size - bytesSent);
                    packet[0] = use1k ? STX : SOH;
                    packet[1] = packetNumber;
                    packet[2] = (byte)~packetNumber;
                    Buffer.BlockCopy(data, bytesSent, packet, 3, count);
                    for (int i = 3 + count; i < 3 + blockSize; i++)
                        packet[i] = CTRLZ;
                    ushort crc = Crc16.CRC16_ccitt(packet, 3, blockSize);
                    packet[blockSize + 3] = (byte)(crc >> 8);
                    packet[blockSize + 4] = (byte)crc;

                    int answer = -1;
                    for (int retry = 0; retry < MAX_RETRANS && answer != ACK; retry++)
                    {
                        Write(packet, packet.Length);
                        answer = ReadAnswer();
                        if (answer == CAN)
                        {
                            WriteByte(ACK);
                            result = XmodemResult.ERROR_CANCELREMOTE;
                            return -1;
                        }
                    }
                    if (answer != ACK)
                    {
                        Cancel();
                        result = XmodemResult.ERROR_TRANSMISSION;
                        return -1;
                    }
                    bytesSent += count;
                    packetNumber++;
                    packets++;
                    EventHandler ev = PacketSent;
                    if (ev != null)
                        ev.Invoke(packets, new EventArgs());
                }

                for (int retry = 0; retry < EOT_RETRIES; retry++)
                {
                    WriteByte(EOT);
                    if (ReadAnswer() == ACK)
                    {
                        result = XmodemResult.OK;
                        return packets;
                    }
                }
                Cancel();
                result = XmodemResult.ERROR_EOT;
                return -1;
            }
            catch (Exception ex) when (IsLinkException(ex))
            {
                result = XmodemResult.ERROR_TRANSMISSION;
                return -1;
            }
        }

        /// <summary>
        /// Receives a file. Both block sizes are accepted whatever <paramref name="use1k"/> says,
        /// since the sender chooses the size of each block.
        /// </summary>
        /// <param name="totalBytesForReceive">Size the device announced; the last block's padding is
        /// kept, so the result can be longer.</param>
        /// <returns>The bytes received, or null when the transfer failed or was cancelled.</returns>
        public byte[] XModemReceive(bool use1k, int totalBytesForReceive)
        {
            MemoryStream received = new MemoryStream(totalBytesForReceive > 0 ? totalBytesForReceive + 1024 : 1024);
            byte[] packet = new byte[1024 + 4];
            byte expectedPacket = 1;
            int packets = 0;
            int errors = 0;
            bool firstPacket = true;
            try
            {
                DiscardReaderBuffer();
                while (true)
                {
                    // 'C' asks the sender for CRC mode until the first block arrives.
                    if (firstPacket)
                        WriteByte(CRC_REQUEST);
                    int blockSize;
                    int c = ReadByte(MILISECONDS_SYNC);
                    if (c == SOH)
                        blockSize = 128;
                    else if (c == STX)
                        blockSize = 1024;
                    else if (c == EOT)
                    {
                        WriteByte(ACK);
                        return received.ToArray();
                    }
                    else if (c == CAN && ReadByte(MILISECONDS_BYTE) == CAN)
                    {
                        WriteByte(ACK);
                        return null;
                    }
                    else
                    {
                        if (++errors >= (firstPacket ? SYNC_RETRIES : MAX_RETRANS))
                        {
                            Cancel();
                            return null;
                        }
                        if (!firstPacket && c < 0)
                            WriteByte(NAK);
                        continue;
                    }

                    // Block number, its complement, the data and the CRC.
                    bool complete = ReadBytes(packet, blockSize + 4, MILISECONDS_BYTE);
                    bool valid = complete && packet[0] == (byte)~packet[1] &&
                        Crc16.CRC16_ccitt(packet, 2, blockSize) == (ushort)((packet[blockSize + 2] << 8) | packet[blockSize + 3]);
                    if (!valid)
                    {
                        if (++errors >= MAX_RETRANS)
                        {
                            Cancel();
                            return null;
                        }
                        FlushInput();
                        WriteByte(NAK);
                        continue;
                    }
                    firstPacket = false;
                    if (packet[0] == expectedPacket)
                    {
                        received.Write(packet, 2, blockSize);
                        expectedPacket++;
                        packets++;
                        errors = 0;
                        WriteByte(ACK);
                        EventHandler ev = PacketReceived;
                        if (ev != null)
                            ev.Invoke(packets, new EventArgs());
                    }
                    else if (packet[0] == (byte)(expectedPacket - 1))
                    {
                        // The sender missed our ACK and repeated the block.
                        WriteByte(ACK);
                    }
                    else
                    {
                        // A block out of sequence cannot be recovered.
                        Cancel();
                        return null;
                    }
                }
            }
            catch (Exception ex) when (IsLinkException(ex))
            {
                return null;
            }
        }

        private static bool IsLinkException(Exception ex)
        {
            return ex is IOException || ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException;
        }

        /// <summary>
        /// Waits for ACK, NAK or two CANs. A 'C' left over from the start, and any other byte, is
        /// skipped. Returns -1 when nothing of these came in time.
        /// </summary>
        private int ReadAnswer()
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < MILISECONDS_ANSWER)
            {
                int c = ReadByte((int)Math.Max(1, MILISECONDS_ANSWER - watch.ElapsedMilliseconds));
                if (c == ACK || c == NAK)
                    return c;
                if (c == CAN && ReadByte(MILISECONDS_BYTE) == CAN)
                    return CAN;
            }
            return -1;
        }

        private void Cancel()
        {
            Write(new byte[] { CAN, CAN, CAN }, 3);
            FlushInput();
        }

        private void FlushInput()
        {
            while (ReadByte(MILISECONDS_FLUSH) >= 0)
            {
            }
        }

        private void DiscardReaderBuffer()
        {
            // Text the line reader buffered before the transfer belongs to the command lines.
            if (_streamReader != null)
                _streamReader.DiscardBufferedData();
        }

        private int ReadByte(int timeout)
        {
            byte[] one = new byte[1];
            return ReadBytes(one, 1, timeout) ? one[0] : -1;
        }

        /// <summary>
        /// Reads exactly count bytes. Returns false when no byte came for timeout milliseconds; a
        /// closed TCP link throws an IOException.
        /// </summary>
        private bool ReadBytes(byte[] buffer, int count, int timeout)
        {
            int got = 0;
            while (got < count)
            {
                int n;
                if (_serialPort != null)
                {
                    _serialPort.ReadTimeout = timeout;
                    try
                    {
                        n = _serialPort.Read(buffer, got, count - got);
                    }
                    catch (TimeoutException)
                    {
                        return false;
                    }
                }
                else
                {
                    if (!_tcpClient.Client.Poll(timeout * 1000, SelectMode.SelectRead))
                        return false;
                    n = _netStream.Read(buffer, got, count - got);
                    if (n == 0)
                        throw new IOException("The connection was closed by the remote side");
                }
                got += n;
            }
            return true;
        }

        private void WriteByte(byte b)
        {
            Write(new byte[] { b }, 1);
        }

        private void Write(byte[] buffer, int count)
        {
            if (_serialPort != null)
                _serialPort.Write(buffer, 0, count);
            else
            {
                _netStream.Write(buffer, 0, count);
                _netStream.Flush();
            }
        }
    }
}
