/*
 * Checks that ModbusTemplate.Load reports a distinct error for each stage it fails at: reading the
 * file, decrypting it, loading XML, parsing the header and parsing the Modbus part. Each bad input
 * is crafted to pass every earlier stage, with encryptTemplate used to produce valid ciphertext
 * around bad content.
 */
using System.IO;
using QuameTix.Protocols.MB.External;
using Xunit;

namespace QuameTix.Tests.Modbus
{
    /// <summary>
    /// Device templates are files of the program's own format (TemplateCryptoMatic); each failing
    /// step of the load is reported by its own error.
    /// </summary>
    [Collection("WinForms")]
    public class ModbusTemplateTests
    {
        /// <summary>
        /// Writes the bytes to a temporary file, asserts that Load fails, and returns its error.
        /// The finally clause deletes the file even when the assertion throws.
        /// </summary>
        static Modbus_Template_Error Load(byte[] file)
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, file);
                Modbus_Template_Error err;
                Assert.False(new ModbusTemplate().Load(path, Internal_Protocol.BACNET, out err));
                return err;
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void Template_load_reports_the_step_that_failed()
        {
            Modbus_Template_Error err;
            // A path that does not exist fails at the first stage, before any decryption is
            // attempted.
            Assert.False(new ModbusTemplate().Load(Path.Combine(Path.GetTempPath(), "no-such.tmplt"), Internal_Protocol.BACNET, out err));
            Assert.Equal(Modbus_Template_Error.READ_FILE, err);

            // Sixteen arbitrary bytes are not output of encryptTemplate, so they fail at
            // decryption.
            Assert.Equal(Modbus_Template_Error.DECRYPT_TEMPLATE, Load(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }));
            Assert.Equal(Modbus_Template_Error.LOAD_XML, Load(TemplateCryptoMatic.encryptTemplate("not xml")));
            Assert.Equal(Modbus_Template_Error.PARSE_TEMPLATE_HEADER, Load(TemplateCryptoMatic.encryptTemplate("<Template Version=\"1.0\"/>")));
            Assert.Equal(Modbus_Template_Error.PARSE_XML_MODBUS,
                Load(TemplateCryptoMatic.encryptTemplate("<Template Version=\"1.0.0.0\" MAPSVersion=\"6.0.0.0\"/>")));
        }

        [Fact]
        public void A_template_that_is_not_encrypted_is_read_as_plain_xml()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "<Template Version=\"1.0\"/>");
                Modbus_Template_Error err;
                // The extra false argument makes Load read the bytes as plain text, so the same
                // header fault seen in the encrypted case is reached without decryption.
                Assert.False(new ModbusTemplate().Load(path, Internal_Protocol.BACNET, out err, false));
                Assert.Equal(Modbus_Template_Error.PARSE_TEMPLATE_HEADER, err);
            }
            finally { File.Delete(path); }
        }
    }
}
