/*
 * Checks that router settings written into an XBL node by CreateInternalXBLNode are read back by
 * UpdateBACNetParametersFromXBL into a new router object.
 */
using QuameTix.Protocols.BAC.Internal;
using Xunit;

namespace QuameTix.Tests.Bacnet
{
    [Collection("WinForms")]
    public class BacnetRouterTests
    {
        [Fact]
        public void Router_settings_sent_in_the_XBL_are_read_back_from_it()
        {
            InternalBacNetRouter router = new InternalBacNetRouter(false)
            {
                devName = "Router",
                password = "",
                devInstance = 260001,
                udpPort = 47809,
                maxMasters = 99,
                maxInfoFrames = 3,
                macAddress = 5,
                baudRate = 2,
                mstpNetNumber = 2001,
                ipNetNumber = 1001
            };
            // On failure the returned message becomes the assertion text.
            Assert.True(router.CreateInternalXBLNode(out XblNode node, out string message), message);

            // A new router, so every value checked below can only come from the node.
            InternalBacNetRouter received = new InternalBacNetRouter(false);
            received.UpdateBACNetParametersFromXBL(node);

            // Password, maxInfoFrames and baudRate are set but not compared.
            Assert.Equal("Router", received.devName);
            Assert.Equal(260001, received.devInstance);
            Assert.Equal(47809, received.udpPort);
            Assert.Equal(99, received.maxMasters);
            Assert.Equal(5, received.macAddress);
            Assert.Equal(2001, received.mstpNetNumber);
            Assert.Equal(1001, received.ipNetNumber);
        }
    }
}
