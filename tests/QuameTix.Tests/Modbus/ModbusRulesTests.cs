/*
 * Exercises project-level and form-level Modbus rules. The first test opens the router template
 * and checks that it passes CheckProject, then changes one setting and checks that it fails. The
 * second test reads the parity combo boxes of three forms by SerialParity value.
 */
using System;
using System.IO;
using System.Windows.Forms;
using QuameTix.Projects;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.External;
using QuameTix.Protocols.MB.Internal;
using QuameTix.Protocols.MB.Router;
using Xunit;

namespace QuameTix.Tests.Modbus
{
    [Collection("WinForms")]
    public class ModbusRulesTests
    {
        [Fact]
        public void A_new_modbus_router_project_checks_and_one_with_both_tcp_ports_equal_does_not()
        {
            ProjectParser parser = new ProjectParser();
            Project_Error error;
            Assert.True(parser.InitializeProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", "Modbus Slave - Modbus Router.tmpl"), out error, false));
            JalvirixProject project = parser.Project;
            // CheckProject takes the index of the first faulty entry by ref, so the value must be
            // set before the call even when no entry is checked.
            int firstError = -1;
            ErrorCheckProject result;
            string message;
            Assert.True(project.CheckProject(ref firstError, false, out result, out message), message);

            ((InternalMbs)project.GetInternalProtocol()).TcpPort = 502;
            // After the slave's TcpPort is set to 502 on the line above, the same check must now
            // fail, and the failure must be reported as GENERAL rather than as a row error.
            Assert.False(project.CheckProject(ref firstError, false, out result, out message));
            Assert.Equal(ErrorCheckProject.GENERAL, result);
        }

        [Fact]
        public void Each_parity_list_names_the_parity_its_position_selects()
        {
            // Code elsewhere stores the selected index as a SerialParity value, so in each of
            // these lists the item at position (int)NONE, ODD and EVEN must carry the matching
            // text.
            foreach (ComboBox parity in new ComboBox[] { new frmInternalMBS().cb_parity, new frmExternalMBM().cb_parity, new frmExternalMBSRouter().cb_parity })
            {
                Assert.Equal("None", parity.Items[(int)SerialParity.NONE]);
                Assert.Equal("Odd", parity.Items[(int)SerialParity.ODD]);
                Assert.Equal("Even", parity.Items[(int)SerialParity.EVEN]);
            }
        }
    }
}
