/*
 * Builds a fixed catalogue of hardware test records, each with a short code and a description text
 * taken from the project's resources, and gathers them into one list. The constructor makes every
 * record through a small helper, stores it in its own public field for direct access, and then
 * appends it to allTests for code that walks the whole set. Only one description depends on
 * constructor input: the HBSUFO text is formatted with the name of the external protocol passed
 * in.
 */
using System.Collections.Generic;
namespace QuameTix
{
    public class JalvirixHWTest
    {
        /// <summary>
        /// Each field holds one test record, filled once in the constructor; a field left out of
        /// the constructor would stay null.
        /// </summary>
        public HWTest TEST_RTC;
        public HWTest TEST_BATTERY;
        public HWTest TEST_POWER;
        public HWTest TEST_TEMP;
        public HWTest TEST_RAM;
        public HWTest TEST_XRAM;
        public HWTest TEST_XFLASH;
        public HWTest TEST_I2C;
        public HWTest TEST_ETH;
        public HWTest TEST_BACRS485;
        public HWTest TEST_BACRS232;
        public HWTest TEST_MBSRS485;
        public HWTest TEST_MBSRS232;
        public HWTest TEST_MBMRS485;
        public HWTest TEST_MBMRS232;
        public HWTest TEST_MBUSUFO;
        public HWTest TEST_MBUSRS485;
        public HWTest TEST_MBUSRS232;
        public HWTest TEST_DALIUFOA;
        public HWTest TEST_DALIUFOB;
        public HWTest TEST_SMRS485;
        public HWTest TEST_HBSUFO;
        public HWTest TEST_KNXSAVEPIN;
        public HWTest TEST_KNXTPUART;
        public HWTest TEST_LONUFO;
        public HWTest TEST_ASCIIRS232;
        public HWTest TEST_ASCIIRS485;

        /// <summary>
        /// Holds every test record in the order the constructor adds them, which is not the order
        /// of the field declarations above (for example, the MBS and SMRS485 tests follow LONUFO
        /// here).
        /// </summary>
        public List<HWTest> allTests;
        /// <summary>
        /// Creates all 27 records first and only then adds them to the list, so every list entry is
        /// already filled in when it is added.
        /// </summary>
        public JalvirixHWTest(INTERNAL_PROTOCOLS internalProt, EXTERNAL_PROTOCOLS _externalProt)
        {
            this.allTests = new List<HWTest>();
            TEST_RTC = InitializeTest("RTC", Properties.Resources.test_rtc, "", null);
            TEST_BATTERY = InitializeTest("BATTERY", Properties.Resources.test_battery, "", null);
            TEST_POWER = InitializeTest("POWER", Properties.Resources.test_power, "", null);
            TEST_TEMP = InitializeTest("TEMP", Properties.Resources.test_temp, "", null);
            TEST_RAM = InitializeTest("RAM", Properties.Resources.test_ram, "", null);
            TEST_XRAM = InitializeTest("XRAM", Properties.Resources.test_xram, "", null);
            TEST_XFLASH = InitializeTest("XFLASH", Properties.Resources.test_xflash, "", null);
            TEST_I2C = InitializeTest("I2C", Properties.Resources.test_i2c, "", null);
            TEST_ETH = InitializeTest("ETH", Properties.Resources.test_ethernet, "", null);
            TEST_BACRS485 = InitializeTest("BACRS485", Properties.Resources.test_bacrs485, "", null);
            TEST_BACRS232 = InitializeTest("BACRS232", Properties.Resources.test_bacrs232, "", null);
            TEST_MBMRS485 = InitializeTest("MBMRS485", Properties.Resources.test_mbmrs485, "", null);
            TEST_MBMRS232 = InitializeTest("MBMRS232", Properties.Resources.test_mbmrs232, "", null);
            TEST_MBUSUFO = InitializeTest("MBUSUFO", Properties.Resources.test_mbusufo, "", null);
            TEST_MBUSRS485 = InitializeTest("MBUSRS485", Properties.Resources.test_mbusrs485, "", null);
            TEST_MBUSRS232 = InitializeTest("MBUSRS232", Properties.Resources.test_mbus232, "", null);
            TEST_KNXSAVEPIN = InitializeTest("KNXSAVEPIN", Properties.Resources.test_knxsavepin, "", null);
            TEST_KNXTPUART = InitializeTest("KNXTPUART", Properties.Resources.test_knxtpuart, "", null);
            TEST_LONUFO = InitializeTest("LONUFO", Properties.Resources.test_lonufo, "", null);
            TEST_MBSRS485 = InitializeTest("MBSRS485", Properties.Resources.test_mbsrs485, "", null);
            TEST_MBSRS232 = InitializeTest("MBSRS232", Properties.Resources.test_mbsrs232, "", null);
            TEST_SMRS485 = InitializeTest("SMRS485", Properties.Resources.test_smrs485, "", null);
            TEST_DALIUFOA = InitializeTest("DALIUFOA", Properties.Resources.test_daliUFOA, "", null);
            TEST_DALIUFOB = InitializeTest("DALIUFOB", Properties.Resources.test_daliUFOB, "", null);
            // The resource text is used as a composite format string, so the protocol name from
            // JalvirixUtils.GetProtocolName fills its placeholder; a resource text with no
            // placeholder is returned unchanged, and one that refers to an argument index above
            // zero makes string.Format throw a FormatException.
            TEST_HBSUFO = InitializeTest("HBSUFO", string.Format(Properties.Resources.test_hisenseUFO, JalvirixUtils.GetProtocolName(_externalProt)), "", null);
            TEST_ASCIIRS232 = InitializeTest("ASCIIRS232", Properties.Resources.test_ascii232, "", null);
            TEST_ASCIIRS485 = InitializeTest("ASCIIRS485", Properties.Resources.test_ascii485, "", null);

            // This sequence sets the order of allTests; code that walks the list sees the tests in
            // this order.
            allTests.Add(TEST_RTC);
            allTests.Add(TEST_BATTERY);
            allTests.Add(TEST_POWER);
            allTests.Add(TEST_TEMP);
            allTests.Add(TEST_RAM);
            allTests.Add(TEST_XRAM);
            allTests.Add(TEST_XFLASH);
            allTests.Add(TEST_I2C);
            allTests.Add(TEST_ETH);
            allTests.Add(TEST_BACRS485);
            allTests.Add(TEST_BACRS232);
            allTests.Add(TEST_MBMRS485);
            allTests.Add(TEST_MBMRS232);
            allTests.Add(TEST_MBUSUFO);
            allTests.Add(TEST_MBUSRS485);
            allTests.Add(TEST_MBUSRS232);
            allTests.Add(TEST_KNXSAVEPIN);
            allTests.Add(TEST_KNXTPUART);
            allTests.Add(TEST_LONUFO);
            allTests.Add(TEST_MBSRS485);
            allTests.Add(TEST_MBSRS232);
            allTests.Add(TEST_SMRS485);
            allTests.Add(TEST_DALIUFOA);
            allTests.Add(TEST_DALIUFOB);
            allTests.Add(TEST_HBSUFO);
            allTests.Add(TEST_ASCIIRS232);
            allTests.Add(TEST_ASCIIRS485);
        }
        /// <summary>
        /// Creates a new HWTest and sets only its code, description and protocol code; the args
        /// array is not read. Every call from the constructor passes an empty protocol code and
        /// null args, so each record's protocol code ends up as an empty string.
        /// </summary>
        private HWTest InitializeTest(string code, string description, string protocolCode, string[] args)
        {
            HWTest t = new HWTest();
            t.code = code;
            t.description = description;
            t.protocolCode = protocolCode;
            return t;
        }
    }
}
