using System.Linq;
using System.Windows.Forms;
using QuameTix.Protocols.KNX;
using QuameTix.Protocols.KNX.External;
using Xunit;

namespace QuameTix.Tests.Knx
{
    /// <summary>
    /// ESF files (the OPC export of a KNX project) give per group address its "Main.Middle.1/2/3"
    /// path, name and EIS type. The import offers the DPTs of the EIS type and builds the KNX
    /// object from the row.
    /// </summary>
    [Collection("WinForms")]
    public class KnxEsfImportTests
    {
        [Fact]
        public void Esf_row_becomes_a_knx_object_with_its_addresses_dpt_and_flags()
        {
            DataGridViewComboBoxCell dpt = JalvirixKnx.AddSpecificDPTItemsToCombo(new DataGridViewComboBoxCell(), "EIS 1 'Switching' (1 Bit)");
            Assert.Equal("1.x: (1-bit)", dpt.Value);
            Assert.Contains("1.001: switch", dpt.Items.Cast<object>());

            DataGridViewRow row = new DataGridViewRow();
            row.Cells.Add(new DataGridViewCheckBoxCell { Value = true });
            foreach (string text in new[] { "Lighting", "Ground floor", "Light", "1/1/1", "1.001: switch", "1/1/2,1/1/3", "", "U", "T", " ", "W", " " })
            {
                row.Cells.Add(new DataGridViewTextBoxCell { Value = text });
            }

            ExternalKnx knx = new ExternalKnx(false);
            Assert.True(knx.ExtractObjectInfoFromESFRow(row, 0, true));

            KnxComObject obj = knx._knxObjects[0];
            Assert.Equal(2305, obj.SendingGA.Address);
            Assert.Equal(256 + 1, obj.Dpt.Value);
            Assert.Equal(new[] { "1/1/2", "1/1/3" }, obj.ListeningGAList.Select(x => x.AddressString));
            Assert.True(obj.U && obj.T && obj.W);
            Assert.False(obj.Ri || obj.R);
        }

        [Fact]
        public void Eis_types_with_no_dpt_offer_nothing_to_import()
        {
            DataGridViewComboBoxCell unknown = JalvirixKnx.AddSpecificDPTItemsToCombo(new DataGridViewComboBoxCell(), "EIS 15 'Character String' (14 Byte)");
            Assert.Empty(unknown.Items);
            Assert.Null(unknown.Value);

            // 2-bit objects map to 23.x, which this selection leaves out.
            JalvirixKnx.dptSpecificSelection = DPTSpecificSelection.NOT_INCLUDE_23_10_11_232;
            try
            {
                DataGridViewComboBoxCell twoBit = JalvirixKnx.AddSpecificDPTItemsToCombo(new DataGridViewComboBoxCell(), "EIS 8 'Scaling - control' (2 Bit)");
                Assert.Empty(twoBit.Items);
            }
            finally
            {
                JalvirixKnx.dptSpecificSelection = DPTSpecificSelection.COMMON;
            }
        }
    }
}
