using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using GatewayDevice;
using QuameTix.Projects;
using SelroTor;
using SelroTor.Enums;
using Xunit;

namespace QuameTix.Tests
{
    /// <summary>
    /// Setup several test classes share: the gateway device stand-in with a link to it, and a
    /// project opened and saved the way frmMain does.
    /// </summary>
    internal static class TestSupport
    {
        /// <summary>Makes the folder and writes the bus devices file the stand-in answers bus commands from.</summary>
        public static string WriteBusDevices(string folder, params string[] lines)
        {
            Directory.CreateDirectory(folder);
            string bus = Path.Combine(folder, "bus.txt");
            File.WriteAllLines(bus, lines);
            return bus;
        }

        /// <summary>Settings of the gateway device stand-in on a loopback port of the system's choosing, without UDP.</summary>
        public static DeviceSettings GatewaySettings(string password, string dataFolder, string busDevices = null)
        {
            var settings = new DeviceSettings();
            settings["Port"] = "0";
            settings["UdpPort"] = "-1";
            settings["Password"] = password;
            settings["DataFolder"] = dataFolder;
            if (busDevices != null)
                settings["BusDevices"] = busDevices;
            return settings;
        }

        public static Device StartGateway(DeviceSettings settings)
        {
            Device device = new Device(settings);
            device.Start();
            return device;
        }

        /// <summary>
        /// Connects the link over TCP to the stand-in; asserts the connect call succeeds and waits
        /// until the login is refused or the INFO block the link asks for after it has ended.
        /// </summary>
        public static void Connect(V6CommObject comm, Device device, string password)
        {
            // After ConnectionStablished the reader thread still sends INFO? and raises ShowConsole
            // for it; a test's own handler must not run there, where it would hold up the reader.
            ManualResetEventSlim ready = new ManualResetEventSlim();
            comm.NewCommMessage += (s, e) => { if (((string)s).Contains("INFO:END")) ready.Set(); };
            comm.ConnectionRefused += (s, e) => ready.Set();
            // The link's reader is a BackgroundWorker; started under xunit's synchronization
            // context, the test would wait for it to end, which it does only at Disconnect.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                string error;
                Assert.Equal(ConnectionError.None, comm.ConnectIPTCP("127.0.0.1", device.Port, password, out error));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
            Assert.True(ready.Wait(30000));
        }

        /// <summary>Types a BDT entry into row 2 of the grid cell by cell, then closes the window while the description is still being typed.</summary>
        public static void TypeBdtEntryAndClose(Form window, DataGridView grid)
        {
            grid.Focus();
            object[] typed = { true, "10.0.0.7", "47808", "255.255.255.255", "Peer BBMD" };
            for (int column = 0; column < typed.Length; column++)
            {
                grid.CurrentCell = grid[column, 1];
                grid.BeginEdit(false);
                if (column == 0) ((IDataGridViewEditingCell)grid.CurrentCell).EditingCellFormattedValue = typed[0];
                else grid.EditingControl.Text = (string)typed[column];
                grid.NotifyCurrentCellDirty(true);
            }
            window.Close();
        }

        /// <summary>Keeps every line the link hands up; sets infoEnd when the device's INFO block ends.</summary>
        public static void KeepLines(V6CommObject comm, List<string> lines, ManualResetEventSlim infoEnd)
        {
            comm.NewCommMessage += (s, e) =>
            {
                lock (lines)
                    lines.Add((string)s);
                if (((string)s).Contains("INFO:END"))
                    infoEnd.Set();
            };
        }

        /// <summary>Disconnects the link, stops the stand-in and deletes its folder.</summary>
        public static void StopGateway(V6CommObject comm, Device device, string folder)
        {
            comm.Disconnect();
            // V6CommObject's reader worker leaves only after its current read (up to ~1.3 s); one
            // still running would read the next test's link, which shares the static streams.
            Thread.Sleep(1500);
            device.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>Opened the way frmMain opens a project: read, then the signals of the version rebuilt.</summary>
        public static JalvirixProject OpenProject(string path)
        {
            ProjectParser parser = new ProjectParser();
            Project_Error error;
            Assert.True(parser.InitializeProject(path, out error, false));
            JalvirixProject project = parser.Project;
            project.UpdateSignalsGridView += (s, e) => { };
            project.UpdateThisSignalGridView += (s, e) => { };
            project.UpdateNeedSave += (s, e) => { };
            project.StopUpdateSignalsGridView += (s, e) => { };
            if (project.NeedRecreateSignals(project.HeaderVersion))
                project.RecreateSignals(project.HeaderVersion);
            return project;
        }

        /// <summary>Saved the way frmMain saves: the protocol nodes written by the project replace the read ones.</summary>
        public static XmlDocument SaveProject(JalvirixProject project, XmlDocument read)
        {
            XmlDocument saved = (XmlDocument)read.Clone();
            XmlElement root = saved.DocumentElement;
            XmlElement internalNode = saved.CreateElement("InternalProtocol");
            internalNode.SetAttribute("ProtocolType", project.GetInternalTabName());
            project.GetInternalXMLNode(ref internalNode, saved);
            root.ReplaceChild(internalNode, root.SelectSingleNode("InternalProtocol"));
            XmlElement externalNode = saved.CreateElement("ExternalProtocol");
            externalNode.SetAttribute("ProtocolType", project.GetExternalTabName());
            project.GetExternalXMLNode(ref externalNode, saved);
            root.ReplaceChild(externalNode, root.SelectSingleNode("ExternalProtocol"));
            return saved;
        }
    }
}
