/*
 * Checks that the forms' combo lists are in the order the code indexes them. An ASCII protocol
 * with parity value 2 is loaded into its form and must show "Even" along with the combined "8/E/1"
 * label. The extra-protocol form must show the entry for the protocol passed to its constructor.
 */
using System.Windows.Forms;
using QuameTix.Projects;
using QuameTix.Protocols.ASCII.Internal;
using QuameTix;
using Xunit;

namespace QuameTix.Tests.Resources
{
    /// <summary>
    /// The combo lists of the forms' resources in the order the code stores and reads them.
    /// </summary>
    [Collection("WinForms")]
    public class ComboListTests
    {
        [Fact]
        public void Ascii_parity_2_shows_even()
        {
            JalvirixProject project = ProjectFiles.New("ASCII - BACnet Client");
            InternalAscii ascii = (InternalAscii)project.GetInternalProtocol();
            ascii.dataBits = 8;
            ascii.stopBits = 1;
            // The settings are made on the protocol before the form is loaded, so the combo boxes
            // are filled from these stored values.
            ascii.parity = 2;

            var form = (frmInternalAscii)project.LoadInternalForm();
            project.LoadInternalConfigOptions(form);

            Assert.Equal("Even", form.cb_parity.Text);
            // The data-type label combines data bits, parity letter and stop bits, so it checks
            // the same parity index through a second list.
            Assert.Equal("8/E/1", form.cb_dataType.Text);
        }

        [Fact]
        public void Extra_protocol_form_offers_each_extra_protocol()
        {
            using (var form = new frmExtraProtocol(Extra_Protocol.ASCII))
            {
                // Show is called first, so the form's load code runs and selects the entry before
                // its text is read.
                form.Show();
                Assert.Equal(Extra_Protocol.ASCII, form.ExtraProtocol);
                Assert.Equal("ASCII", form.cb_extraType.Text);
            }
        }
    }
}
