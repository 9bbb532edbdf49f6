using QuameTix.JalvirixUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QuameTix
{
    /// <summary>
    /// Writes and reads the XBL binary configuration file.
    /// <para>
    /// File: a 4-byte big-endian length N, the N bytes of the top-level elements, then the CRC32
    /// of those N bytes, 4 bytes big-endian. The whole file is N + 8 bytes; anything after it (the
    /// padding of a received transfer) is ignored.
    /// </para>
    /// <para>
    /// Element: tag (4 bytes big-endian), type (1 byte: 0 data, 1 node, 2 array), length of the
    /// content (4 bytes big-endian), content. The content of a data element is its value; of a
    /// node, its child elements one after the other; of an array, the number of entries (4 bytes
    /// big-endian) followed by each entry as its length (4 bytes big-endian) and its elements.
    /// </para>
    /// </summary>
    public static class XBLParser
    {
        private const byte TYPE_DATA = 0;
        private const byte TYPE_NODE = 1;
        private const byte TYPE_ARRAY = 2;
        private const int ELEMENT_HEADER_LENGTH = 9;

        // Strings go out one byte per character (ISO-8859-1).
        private static readonly Encoding TextEncoding = Encoding.GetEncoding(28591);

        /// <summary>
        /// Tags of the Samsung-type external node and of its children.
        /// </summary>
        public enum XBL_tags
        {
            MB_ISRS485 = 1,
            MB_BAUDRATE = 2,
            MB_DATABIT = 3,
            MB_PARITY = 4,
            SM_POLLPER = 5,
            SM_TOUTRESP = 6,
            SM_TRACKPER = 7,
            SM_TOUTINCHECK = 8,
            SM_NUMRETRIES = 9,
            SM_ADDRERR = 10,
            SM_OULIST = 11,
            SM_IULIST = 12,

            // The array of a unit list
            SM_OU = 1,
            SM_IU = 1,

            // Outdoor unit entry
            MB_ADDRESS = 1,
            SM_IDXERR = 2,

            // Indoor unit entry
            SM_TYPE = 1,
            SM_OUUNIT = 2,
            SM_IUUNIT = 3,
            SM_IDXS = 4,
            SM_CONV_ID = 5,
            SM_OPTFLAGS = 6,
        }

        /// <summary>
        /// Tags of the top-level external protocol nodes.
        /// </summary>
        public enum XblExternalTags
        {
            MODBUS_ID = 6,
        }

        /// <summary>
        /// Tags of the configuration structures of a BACnet object entry.
        /// </summary>
        public enum XblType
        {
            SpecialConfigStruct = 2,
            AlarmConfigStruct = 6,
        }

        #region Byte order

        public static ushort ReverseBytes(ushort value)
        {
            return (ushort)((value & 0xFFu) << 8 | (value & 0xFF00u) >> 8);
        }

        public static uint ReverseBytes(uint value)
        {
            return (value & 0x000000FFu) << 24 | (value & 0x0000FF00u) << 8 |
                   (value & 0x00FF0000u) >> 8 | (value & 0xFF000000u) >> 24;
        }

        #endregion

        #region Strings

        /// <summary>
        /// Text of at most maxLength characters in an array of exactly size bytes, the rest filled
        /// with nulls. Example: ("AB", 32, 33) gives 41 42 and 31 zero bytes.
        /// </summary>
        public static byte[] ConvertStringToByteArrayNull(string text, int maxLength, int size)
        {
            byte[] result = new byte[size];
            if (string.IsNullOrEmpty(text))
                return result;
            if (text.Length > maxLength)
                text = text.Substring(0, maxLength);
            byte[] textBytes = TextEncoding.GetBytes(text);
            Buffer.BlockCopy(textBytes, 0, result, 0, Math.Min(textBytes.Length, size));
            return result;
        }

        /// <summary>
        /// Same as ConvertStringToByteArrayNull: a fixed array of size bytes.
        /// </summary>
        public static byte[] ConvertStringToByteArrayFixLen(string text, int maxLength, int size)
        {
            return ConvertStringToByteArrayNull(text, maxLength, size);
        }

        /// <summary>
        /// Text cut or null-padded to exactly length bytes.
        /// </summary>
        public static byte[] ConvertStringToByteArrayFixed(string text, int length)
        {
            return ConvertStringToByteArrayNull(text, length, length);
        }

        /// <summary>
        /// The text before the first null byte.
        /// </summary>
        public static string ConvertByteArrayFixedToString(byte[] data)
        {
            if (data == null)
                return "";
            int end = Array.IndexOf(data, (byte)0);
            if (end < 0)
                end = data.Length;
            return TextEncoding.GetString(data, 0, end);
        }

        #endregion

        #region Writing

        /// <summary>
        /// Sets the node's content to its encoded children and its length to their size.
        /// </summary>
        public static void UpdateNodeLenghtAndData(ref XblNode node)
        {
            node.parent = true;
            node.rawContent = EncodeContent(node);
            node.len = (uint)node.rawContent.Length;
        }

        /// <summary>
        /// Sets the array's length after entry index was filled. The content bytes are produced
        /// when the node holding the array is encoded.
        /// </summary>
        public static void UpdateArrayLenghtAndData(ref XblArray array, int index)
        {
            array.parent = true;
            array.rawContent = null;
            array.len = (uint)ContentSize(array);
        }

        /// <summary>
        /// Builds the XBL file from the top-level elements.
        /// </summary>
        public static bool generate(List<XblElement> elements, out byte[] xblBytes, out string messageError)
        {
            messageError = "";
            xblBytes = null;
            try
            {
                MemoryStream body = new MemoryStream();
                foreach (XblElement element in elements)
                    WriteElement(body, element);
                byte[] bodyBytes = body.ToArray();

                MemoryStream file = new MemoryStream();
                WriteUInt32(file, (uint)bodyBytes.Length);
                file.Write(bodyBytes, 0, bodyBytes.Length);
                WriteUInt32(file, new Crc32().ComputeChecksum(bodyBytes));
                xblBytes = file.ToArray();
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                messageError = "Unable to generate the XBL file: " + e.Message;
                return false;
            }
            return true;
        }

        private static void WriteElement(Stream stream, XblElement element)
        {
            byte[] content;
            byte type;
            if (element is XblArray)
            {
                type = TYPE_ARRAY;
                content = EncodeContent(element);
            }
            else if (element.parent || (element is XblNode && ((XblNode)element).Items.Count > 0))
            {
                type = TYPE_NODE;
                content = EncodeContent(element);
            }
            else
            {
                type = TYPE_DATA;
                // The declared length rules: the data is cut or zero-padded to it.
                content = new byte[element.len];
                if (element.rawContent != null)
                    Buffer.BlockCopy(element.rawContent, 0, content, 0, Math.Min(element.rawContent.Length, content.Length));
            }
            WriteUInt32(stream, element.tagId);
            stream.WriteByte(type);
            WriteUInt32(stream, (uint)content.Length);
            stream.Write(content, 0, content.Length);
        }

        private static byte[] EncodeContent(XblElement element)
        {
            MemoryStream stream = new MemoryStream();
            XblArray array = element as XblArray;
            if (array != null)
            {
                WriteUInt32(stream, (uint)array.items.Length);
                foreach (List<XblElement> entry in array.items)
                {
                    MemoryStream entryStream = new MemoryStream();
                    if (entry != null)
                        foreach (XblElement child in entry)
                            WriteElement(entryStream, child);
                    WriteUInt32(stream, (uint)entryStream.Length);
                    entryStream.WriteTo(stream);
                }
            }
            else
            {
                XblNode node = element as XblNode;
                if (node != null)
                    foreach (XblElement child in node.Items)
                        WriteElement(stream, child);
            }
            return stream.ToArray();
        }

        private static long ContentSize(XblElement element)
        {
            long size = 0;
            XblArray array = element as XblArray;
            if (array != null)
            {
                size += 4;
                foreach (List<XblElement> entry in array.items)
                {
                    size += 4;
                    if (entry != null)
                        foreach (XblElement child in entry)
                            size += ElementSize(child);
                }
            }
            else if (element is XblNode)
            {
                foreach (XblElement child in ((XblNode)element).Items)
                    size += ElementSize(child);
            }
            return size;
        }

        private static long ElementSize(XblElement element)
        {
            if (element is XblArray || element.parent || (element is XblNode && ((XblNode)element).Items.Count > 0))
                return ELEMENT_HEADER_LENGTH + ContentSize(element);
            return ELEMENT_HEADER_LENGTH + element.len;
        }

        private static void WriteUInt32(Stream stream, uint value)
        {
            stream.WriteByte((byte)(value >> 24));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }

        #endregion

        #region Reading

        /// <summary>
        /// Reads the top-level elements of an XBL file. Returns null, after logging why, when the
        /// file is too short, truncated, fails its checksum or holds a malformed element.
        /// </summary>
        public static List<XblElement> ExtractXBLInformation(byte[] xblBytes)
        {
            try
            {
                if (xblBytes == null || xblBytes.Length < 8)
                    throw new InvalidDataException("The XBL file is too short");

                uint bodyLength = ReadUInt32(xblBytes, 0);
                if ((long)bodyLength + 8 > xblBytes.Length)
                    throw new InvalidDataException("The XBL file is truncated: " + xblBytes.Length + " bytes, " + ((long)bodyLength + 8) + " expected");

                byte[] body = new byte[bodyLength];
                Buffer.BlockCopy(xblBytes, 4, body, 0, body.Length);
                if (ReadUInt32(xblBytes, 4 + body.Length) != new Crc32().ComputeChecksum(body))
                    throw new InvalidDataException("The XBL file checksum does not match");

                return ReadElements(body, 0, body.Length);
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to read the XBL file", e);
                return null;
            }
        }

        private static List<XblElement> ReadElements(byte[] data, int offset, int end)
        {
            List<XblElement> elements = new List<XblElement>();
            while (offset < end)
            {
                if (end - offset < ELEMENT_HEADER_LENGTH)
                    throw new InvalidDataException("XBL element header cut at byte " + offset);
                uint tagId = ReadUInt32(data, offset);
                byte type = data[offset + 4];
                uint length = ReadUInt32(data, offset + 5);
                int contentStart = offset + ELEMENT_HEADER_LENGTH;
                if (length > end - contentStart)
                    throw new InvalidDataException("XBL element " + tagId + " runs past its parent at byte " + offset);

                byte[] content = new byte[length];
                Buffer.BlockCopy(data, contentStart, content, 0, content.Length);
                int contentEnd = contentStart + content.Length;

                switch (type)
                {
                    case TYPE_DATA:
                        elements.Add(new XblNode(tagId, length, content, false));
                        break;
                    case TYPE_NODE:
                        XblNode node = new XblNode(tagId, length, content, true);
                        node.Items = ReadElements(data, contentStart, contentEnd);
                        elements.Add(node);
                        break;
                    case TYPE_ARRAY:
                        elements.Add(ReadArray(tagId, content, data, contentStart, contentEnd));
                        break;
                    default:
                        throw new InvalidDataException("XBL element " + tagId + " has an unknown type " + type);
                }
                offset = contentEnd;
            }
            return elements;
        }

        private static XblArray ReadArray(uint tagId, byte[] content, byte[] data, int offset, int end)
        {
            if (end - offset < 4)
                throw new InvalidDataException("XBL array " + tagId + " has no entry count");
            uint count = ReadUInt32(data, offset);
            offset += 4;
            if (count > (uint)(end - offset) / 4)
                throw new InvalidDataException("XBL array " + tagId + " has more entries than bytes");

            XblArray array = new XblArray(tagId, (uint)content.Length, content, true, (int)count);
            for (int i = 0; i < count; i++)
            {
                if (end - offset < 4)
                    throw new InvalidDataException("XBL array " + tagId + " entry " + i + " is cut");
                uint entryLength = ReadUInt32(data, offset);
                offset += 4;
                if (entryLength > end - offset)
                    throw new InvalidDataException("XBL array " + tagId + " entry " + i + " runs past the array");
                array.items[i] = ReadElements(data, offset, offset + (int)entryLength);
                offset += (int)entryLength;
            }
            if (offset != end)
                throw new InvalidDataException("XBL array " + tagId + " has bytes after its last entry");
            return array;
        }

        private static uint ReadUInt32(byte[] data, int offset)
        {
            return (uint)data[offset] << 24 | (uint)data[offset + 1] << 16 | (uint)data[offset + 2] << 8 | data[offset + 3];
        }

        #endregion
    }
}
