/*
 * Builds a fixed catalogue of hardware self-tests as HwTest entries, each pairing a short code
 * string with a description read from the project's string resources. The constructor fills one
 * field per test through InitializeTest, then appends each of those fields to one list that
 * AllTests exposes. Three descriptions are format strings completed with the name that the
 * statically imported GetProtocolName returns for the external protocol passed to the constructor,
 * so their text depends on that argument. The list's order comes from the order of the Add calls,
 * not from the order the fields are declared in.
 */
using System.Collections.Generic;
using static QuameTix.JalvirixUtils.ProtocolUtils;

namespace QuameTix
{
    public class JalvirixHwTest
    {
        // Test objects fields
        private HwTest TEST_RTC;
        /// <summary>
        /// Each of these fields is assigned once in the constructor and is also appended to
        /// AllTests, so a test can be reached either by field or through the list.
        /// </summary>
        private HwTest TEST_BATTERY;
        private HwTest TEST_POWER;
        private HwTest TEST_TEMP;
        private HwTest TEST_RAM;
        private HwTest TEST_XRAM;
        private HwTest TEST_XFLASH;
        private HwTest TEST_I2C;
        private HwTest TEST_ETH;
        private HwTest TEST_BACRS485;
        private HwTest TEST_BACRS232;
        private HwTest TEST_MBSRS485;
        private HwTest TEST_MBSRS232;
        private HwTest TEST_MBMRS485;
        private HwTest TEST_MBMRS232;
        private HwTest TEST_MBUSUFO;
        private HwTest TEST_MBUSRS485;
        private HwTest TEST_MBUSRS232;
        private HwTest TEST_DALIUFOA;
        private HwTest TEST_DALIUFOB;
        private HwTest TEST_SMRS485;
        private HwTest TEST_SMRS232;
        private HwTest TEST_HBSUFO;
        private HwTest TEST_PAACUFOA;
        private HwTest TEST_PAACUFOB;
        private HwTest TEST_KNXSAVEPIN;
        private HwTest TEST_KNXTPUART;
        private HwTest TEST_LONUFO;
        private HwTest TEST_ASCIIRS232;
        private HwTest TEST_ASCIIRS485;
        private HwTest TEST_FJUFO;
        private HwTest TEST_LONNEURONID;
        private HwTest TEST_LONECHO;
        private HwTest TEST_USB;
        private HwTest TEST_MBRRS485;

        /// <summary>
        /// Filled only in the constructor. Readonly stops the field from being reassigned but not
        /// the list from changing. Because AllTests returns this same instance, anything a caller
        /// adds, removes or reorders is seen by every other user of this object.
        /// </summary>
        private readonly List<HwTest> _allTests;
        public List<HwTest> AllTests => _allTests;

        /// <summary>
        /// Constructs an instance of JalvirixHwTest using the provided Internal_Protocol and External_Protocol.
        /// Initializes a set of hardware tests with their respective descriptions and adds them to the AllTests list.
        /// </summary>
        /// <param name="internalProt">The internal protocol used for the tests.</param>
        /// <param name="_externalProt">The external protocol used for the tests.</param>
        public JalvirixHwTest(Internal_Protocol internalProt, External_Protocol _externalProt)
        {
            // Initialize the _allTests list
            _allTests = new List<HwTest>();

            // Populate each test
            TEST_RTC = InitializeTest("RTC", Properties.Resources.test_rtc);
            // The order of these assignments does not decide the list order; the Add block below
            // does. A new test needs both an assignment here and an Add call there, or it never
            // appears in AllTests.
            TEST_BATTERY = InitializeTest("BATTERY", Properties.Resources.test_battery);
            TEST_POWER = InitializeTest("POWER", Properties.Resources.test_power);
            TEST_TEMP = InitializeTest("TEMP", Properties.Resources.test_temp);
            TEST_RAM = InitializeTest("RAM", Properties.Resources.test_ram);
            TEST_XRAM = InitializeTest("XRAM", Properties.Resources.test_xram);
            TEST_XFLASH = InitializeTest("XFLASH", Properties.Resources.test_xflash);
            TEST_I2C = InitializeTest("I2C", Properties.Resources.test_i2c);
            TEST_ETH = InitializeTest("ETH", Properties.Resources.test_ethernet);
            TEST_BACRS485 = InitializeTest("BACRS485", Properties.Resources.test_bacrs485);
            TEST_BACRS232 = InitializeTest("BACRS232", Properties.Resources.test_bacrs232);
            TEST_MBMRS485 = InitializeTest("MBMRS485", Properties.Resources.test_mbmrs485);
            TEST_MBMRS232 = InitializeTest("MBMRS232", Properties.Resources.test_mbmrs232);
            TEST_MBUSUFO = InitializeTest("MBUSUFO", Properties.Resources.test_mbusufo);
            TEST_MBUSRS485 = InitializeTest("MBUSRS485", Properties.Resources.test_mbusrs485);
            TEST_MBUSRS232 = InitializeTest("MBUSRS232", Properties.Resources.test_mbus232);
            TEST_KNXSAVEPIN = InitializeTest("KNXSAVEPIN", Properties.Resources.test_knxsavepin);
            TEST_KNXTPUART = InitializeTest("KNXTPUART", Properties.Resources.test_knxtpuart);
            TEST_LONUFO = InitializeTest("LONUFO", Properties.Resources.test_lonufo);
            TEST_MBSRS485 = InitializeTest("MBSRS485", Properties.Resources.test_mbsrs485);
            TEST_MBSRS232 = InitializeTest("MBSRS232", Properties.Resources.test_mbsrs232);
            TEST_SMRS485 = InitializeTest("SMRS485", Properties.Resources.test_smrs485);
            TEST_SMRS232 = InitializeTest("SMRS232", Properties.Resources.test_smrs232);
            TEST_DALIUFOA = InitializeTest("DALIUFOA", Properties.Resources.test_daliUFOA);
            TEST_DALIUFOB = InitializeTest("DALIUFOB", Properties.Resources.test_daliUFOB);
            // The resource text is used as a composite format string, and its placeholders are
            // filled with the protocol name. A brace in that resource that is not a valid
            // placeholder makes string.Format throw a FormatException, and construction fails.
            TEST_HBSUFO = InitializeTest("HBSUFO", string.Format(Properties.Resources.test_hisenseUFOA, GetProtocolName(_externalProt)));
            TEST_ASCIIRS232 = InitializeTest("ASCIIRS232", Properties.Resources.test_ascii232);
            TEST_ASCIIRS485 = InitializeTest("ASCIIRS485", Properties.Resources.test_ascii485);
            TEST_FJUFO = InitializeTest("FJUFO", Properties.Resources.test_fjUFO);
            TEST_LONNEURONID = InitializeTest("LONNEURONID", Properties.Resources.test_lonNeuronID);
            TEST_LONECHO = InitializeTest("LONECHO", Properties.Resources.test_lonEcho);
            TEST_USB = InitializeTest("USB", Properties.Resources.test_usbStatus);
            // This entry and TEST_HBSUFO are built from the same resource with the same argument,
            // so their descriptions are identical and only the code strings tell them apart.
            TEST_PAACUFOA = InitializeTest("HBSUFOA", string.Format(Properties.Resources.test_hisenseUFOA, GetProtocolName(_externalProt)));
            // This is formatted in the same way as the line above, but from a separate resource,
            // so its text can differ while it still receives the same protocol name.
            TEST_PAACUFOB = InitializeTest("HBSUFOB", string.Format(Properties.Resources.test_hisenseUFOB, GetProtocolName(_externalProt)));
            TEST_MBRRS485 = InitializeTest("MBRRS485", Properties.Resources.test_mbrrs485);



            // Add all tests to the AllTests list
            _allTests.Add(TEST_RTC);
            // Each assigned field is added exactly once. The position of each call here becomes
            // the entry's index in AllTests: TEST_RTC is at index 0 and this one is at index 1, so
            // moving a line changes the index at which that test appears.
            _allTests.Add(TEST_BATTERY);
            _allTests.Add(TEST_POWER);
            _allTests.Add(TEST_TEMP);
            _allTests.Add(TEST_RAM);
            _allTests.Add(TEST_XRAM);
            _allTests.Add(TEST_XFLASH);
            _allTests.Add(TEST_I2C);
            _allTests.Add(TEST_ETH);
            _allTests.Add(TEST_BACRS485);
            _allTests.Add(TEST_BACRS232);
            _allTests.Add(TEST_MBMRS485);
            _allTests.Add(TEST_MBMRS232);
            _allTests.Add(TEST_MBUSUFO);
            _allTests.Add(TEST_MBUSRS485);
            _allTests.Add(TEST_MBUSRS232);
            _allTests.Add(TEST_KNXSAVEPIN);
            _allTests.Add(TEST_KNXTPUART);
            _allTests.Add(TEST_LONUFO);
            _allTests.Add(TEST_MBSRS485);
            _allTests.Add(TEST_MBSRS232);
            _allTests.Add(TEST_SMRS485);
            _allTests.Add(TEST_SMRS232);
            _allTests.Add(TEST_DALIUFOA);
            _allTests.Add(TEST_DALIUFOB);
            _allTests.Add(TEST_HBSUFO);
            _allTests.Add(TEST_ASCIIRS232);
            _allTests.Add(TEST_ASCIIRS485);
            _allTests.Add(TEST_FJUFO);
            _allTests.Add(TEST_LONNEURONID);
            _allTests.Add(TEST_LONECHO);
            _allTests.Add(TEST_USB);
            _allTests.Add(TEST_PAACUFOA);
            _allTests.Add(TEST_PAACUFOB);
            _allTests.Add(TEST_MBRRS485);
        }
        /// <summary>
        /// Returns a new HwTest built with an object initializer that sets only code and
        /// description. Any other members of HwTest keep their default values, so every entry
        /// starts out the same apart from those two strings.
        /// </summary>
        private HwTest InitializeTest(string code, string description, string[] args = null)
        {
            return new HwTest
            {
                code = code,
                description = description
            };
        }
    }
}
