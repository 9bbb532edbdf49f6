/*
 * Round-trips a small tree of XBL elements through the parser. SampleNodes builds the same tree on
 * every call, Generate serializes it, and ExtractXBLInformation reads bytes back. AssertSame then
 * walks the expected and loaded trees together. The tests check that an intact file loads back to
 * an equal tree, and that a shortened or altered file loads as null.
 */
using System;
using System.Collections.Generic;
using QuameTix;
using Xunit;

namespace QuameTix.Tests.Xbl
{
    public class XblFileTests
    {
        // A header-like node of values, and a protocol-like node holding an array whose entries
        // hold values and a nested node, built the way the protocol classes build them.
        private static List<XblElement> SampleNodes()
        {
            byte[] name = XBLParser.ConvertStringToByteArrayNull("Gateway", 32, 33);
            XblNode header = new XblNode(1, 0, null, true);
            header.Items.Add(new XblNode(1, (uint)name.Length, name, false));
            header.Items.Add(new XblNode(2, 4, new byte[] { 1, 2, 3, 4 }, false));
            // Recomputes the header's length and data from the two children just added.
            XBLParser.UpdateNodeLenghtAndData(ref header);

            XblNode protocol = new XblNode(6);
            // ReverseBytes swaps the two bytes of 9600 before BitConverter writes them, so the
            // stored order differs from the machine's own.
            protocol.Items.Add(new XblNode(1, 2, BitConverter.GetBytes(XBLParser.ReverseBytes((ushort)9600))));
            XblNode signals = new XblNode(6, 0, null, true);
            XblArray array = new XblArray(1, 0, null, true, 2);
            for (int i = 0; i < 2; i++)
            {
                array.items[i] = new List<XblElement>();
                array.items[i].Add(new XblNode(1, 1, new byte[] { (byte)(10 + i) }, false));
                XblNode ids = new XblNode(4);
                ids.Items.Add(new XblNode(3, 2, new byte[] { 0, (byte)i }));
                array.items[i].Add(ids);
                // Each entry's length and data are brought up to date right after that entry is
                // filled.
                XBLParser.UpdateArrayLenghtAndData(ref array, i);
            }
            signals.Items.Add(array);
            protocol.Items.Add(signals);
            // Like some protocol classes, the top node is left without a length update.
            return new List<XblElement> { header, protocol };
        }

        private static byte[] Generate()
        {
            byte[] bytes;
            string error;
            Assert.True(XBLParser.generate(SampleNodes(), out bytes, out error), error);
            return bytes;
        }

        /// <summary>
        /// Compares tag ids and element types at each level. Arrays are compared entry by entry and
        /// nodes with children recursively; only childless nodes are compared by raw content, so a
        /// container's own bytes are never compared.
        /// </summary>
        private static void AssertSame(List<XblElement> expected, List<XblElement> actual)
        {
            Assert.Equal(expected.Count, actual.Count);
            for (int i = 0; i < expected.Count; i++)
            {
                Assert.Equal(expected[i].tagId, actual[i].tagId);
                Assert.Equal(expected[i].GetType(), actual[i].GetType());
                if (expected[i] is XblArray)
                {
                    XblArray e = (XblArray)expected[i], a = (XblArray)actual[i];
                    Assert.Equal(e.items.Length, a.items.Length);
                    for (int k = 0; k < e.items.Length; k++)
                        AssertSame(e.items[k], a.items[k]);
                }
                else if (((XblNode)expected[i]).Items.Count > 0)
                    AssertSame(((XblNode)expected[i]).Items, ((XblNode)actual[i]).Items);
                else
                    Assert.Equal(expected[i].rawContent, actual[i].rawContent);
            }
        }

        [Fact]
        public void GeneratedXblLoadsBackToTheSameNodes()
        {
            List<XblElement> loaded = XBLParser.ExtractXBLInformation(Generate());

            Assert.NotNull(loaded);
            AssertSame(SampleNodes(), loaded);
            // The header's first child holds the converted name, which must read back as the plain
            // string.
            Assert.Equal("Gateway", XBLParser.ConvertByteArrayFixedToString(((XblNode)loaded[0]).Items[0].rawContent));
        }

        [Fact]
        public void TruncatedXblIsRefused()
        {
            byte[] bytes = Generate();
            // Removing the last 5 bytes must make the whole load fail rather than return part of
            // the tree.
            Array.Resize(ref bytes, bytes.Length - 5);

            Assert.Null(XBLParser.ExtractXBLInformation(bytes));
        }

        [Fact]
        public void CorruptedXblIsRefused()
        {
            byte[] bytes = Generate();
            // Flipping every bit of the middle byte must be detected and make the load return
            // null.
            bytes[bytes.Length / 2] ^= 0xFF;

            Assert.Null(XBLParser.ExtractXBLInformation(bytes));
        }
    }
}
