/*
 * Edits the list of external M-Bus devices for a project and reports every change to the host
 * through events instead of storing it anywhere itself. The host passes in the devices through
 * InitializeDevicesArray and the comms object through InitializeComms. The form keeps its own list
 * in _devicesList and mirrors it as the children of the first root node of tv_devices. A device's
 * index field, its position in _devicesList and its tree node's Index are kept equal, because
 * selection, saving and deletion each use one of them to find the others. Edits in the device
 * panel are copied back by SaveThisDevice and announced with ModifyDevice, while adding, deleting,
 * importing a template and scanning raise AddDevice, RemoveDevice, AddRegisters and
 * InitializeDevices.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace QuameTix
{
    /// <summary>
    /// GUI for the External M-BUS
    /// </summary>
    public partial class frmExternalMBUS : Form
    {
        /// <summary>
        /// Color for MAPS skin
        /// </summary>
        System.Drawing.Color jalvirixGreen = JalvirixOEM.CorporativeColor;

        /// <summary>
        /// Working copy of the devices. Entries are read out, changed and written back by position,
        /// so each entry's position must stay equal to its index field.
        /// </summary>
        private List<MBUSDevice> _devicesList;
        /// <summary>
        /// While true, tv_devices_AfterCheck skips all its enabled-flag updates.
        /// b_scanDevices_Click sets it around rebuilding the tree so that the programmatic checks
        /// raise no ModifyDevice.
        /// </summary>
        public bool autoCheckNode = false;
        /// <summary>
        /// b_addDevice_Click stops adding once the list holds this many devices.
        /// </summary>
        private const int MAX_DEVICES = 120;

        /// <summary>
        /// Set by InitializeComms. b_scanDevices_Click refuses to scan while it is null or not
        /// connected.
        /// </summary>
        private SelroTor _mComm;

        /// <summary>
        /// Passed to the discovery form opened by b_scanDevices_Click, together with maxRegisters.
        /// </summary>
        private int maxMeters;
        private int maxRegisters;

        private JalvirixProject _myProject;
        /// <summary>
        /// Counts child-node check events that arrive while the cursor is not over that node. It is
        /// reset when the root node's own check event arrives.
        /// </summary>
        private int updateNodeCounter = 0;

        /// <summary>
        /// Node highlighted by tv_devices_Validating. tv_devices_AfterSelect restores its tree
        /// colours before handling the new selection.
        /// </summary>
        public TreeNode previousSelectedNode;

        /// <summary>
        /// The host learns of every change through these events, which the form invokes directly.
        /// Where one action raises several, as in the add and delete loops, the MyEventArgs flag is
        /// true only on the last one.
        /// </summary>
        public event EventHandler UpdateInfo;
        public event EventHandler ManageTimeouts;
        public event EventHandler<MyEventArgs> AddDevice;
        public event EventHandler<MyEventArgs> ModifyDevice;
        public event EventHandler<MyEventArgs> RemoveDevice;
        public event EventHandler<MyEventArgs> AddRegisters;
        public event EventHandler<MyEventArgs> StopUpdate;
        public event EventHandler<MyEventArgs> InitializeDevices;

        /// <summary>
        /// Constructor for the MBus form
        /// </summary>
        /// <param name="myProject">Pointer to the current JalvirixProject</param>
        public frmExternalMBUS(JalvirixProject myProject)
        {
            _myProject = myProject;

            InitializeComponent();

            // The tab order is worked out from the controls InitializeComponent has just created,
            // so this must come after it.
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

            // The device panel sits exactly on the placeholder panel, and only their Visible flags
            // decide which one shows.
            p_device.Location = p_devicesEmpty.Location;

            this.SetCustomTooltips();

            /* Track analytics */
            JalvirixAnalytics.TrackScreen(this.Name);
        }

        /// <summary>
        /// Set custom Tooltips on the form
        /// </summary>
        private void SetCustomTooltips()
        {
            /* Main tooltips */
            tt_mbus.SetToolTip(cb_baudrate, Properties.Resources.tooltip_mbus_cb_baudrate);
            tt_mbus.SetToolTip(nb_pollPeriod, Properties.Resources.tooltip_mbus_nb_pollPeriod);
            tt_mbus.SetToolTip(cb_contPolling, Properties.Resources.tooltip_mbus_cb_contPolling);
            tt_mbus.SetToolTip(b_scanDevices, Properties.Resources.tooltip_mbus_b_scanDevices);

            /* Device tooltips */
            tt_mbus.SetToolTip(tb_deviceName, Properties.Resources.tooltip_mbus_tb_deviceName);
            tt_mbus.SetToolTip(rb_devPrimary, Properties.Resources.tooltip_mbus_rb_devPrimary);
            // The secondary radio button reuses the primary radio button's tooltip text.
            tt_mbus.SetToolTip(rb_devSecondary, Properties.Resources.tooltip_mbus_rb_devPrimary);
            tt_mbus.SetToolTip(nb_deviceAddress, Properties.Resources.tooltip_mbus_nb_deviceAddress);
            tt_mbus.SetToolTip(nb_devIdentifier, Properties.Resources.tooltip_mbus_tb_devIdentifier);
            tt_mbus.SetToolTip(tb_devManufacturer, Properties.Resources.tooltip_mbus_tb_devManufacturer);
            tt_mbus.SetToolTip(nb_devVersion, Properties.Resources.tooltip_mbus_tb_devVersion);
            tt_mbus.SetToolTip(nb_devMedia, Properties.Resources.tooltip_mbus_tb_devMedia);
            tt_mbus.SetToolTip(cb_disableMan, Properties.Resources.tooltip_mbus_cb_disableMan);
            tt_mbus.SetToolTip(cb_disableVersion, Properties.Resources.tooltip_mbus_cb_disableVersion);
            tt_mbus.SetToolTip(cb_disableMedium, Properties.Resources.tooltip_mbus_cb_disableMedium);

            /* Adding */
            tt_mbus.SetToolTip(nb_devToAdd, Properties.Resources.tooltip_mbus_nb_devToAdd);
            tt_mbus.SetToolTip(cb_addTemplate, Properties.Resources.tooltip_mbus_cb_addTemplate);
            tt_mbus.SetToolTip(b_deleteDevice, Properties.Resources.tooltip_mbus_b_deleteDevice);

            /* Advanced */
            tt_mbus.SetToolTip(cb_readOnStart, Properties.Resources.tooltip_mbus_cb_readOnStart);
            tt_mbus.SetToolTip(cb_resetOnStart, Properties.Resources.tooltip_mbus_cb_resetOnStart);
            tt_mbus.SetToolTip(b_advParams, Properties.Resources.tooltip_mbus_b_advParams);
        }

        /// <summary>
        /// Pointer to the global SelroTor instance to send commands
        /// </summary>
        /// <param name="mComm">Pointer to global SelroTor instance</param>
        internal void InitializeComms(SelroTor mComm)
        {
            // Must be called before a scan can run; until then b_scanDevices_Click reports that it
            // is not connected.
            _mComm = mComm;
        }

        

        private void tv_devices_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // All drawing is left to the default renderer, even though the designer sets the tree
            // to OwnerDrawAll.
            e.DrawDefault = true;
        }

        /// <summary>
        /// Decides what the panel area shows for the new selection: nothing for a multi-selection,
        /// the device panel for a child node, and nothing for the root. Delete is enabled only when
        /// device nodes are selected.
        /// </summary>
        private void tv_devices_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Set BackColor and ForeColor of previous TreeNode.
                if (previousSelectedNode != null)
                {
                    // Undoes the highlight that tv_devices_Validating put on the node selected
                    // before this one.
                    previousSelectedNode.BackColor = tv_devices.BackColor;
                    previousSelectedNode.ForeColor = tv_devices.ForeColor;
                }

                // With several nodes selected no single device can be edited, but they can still
                // be deleted together.
                if (tv_devices.SelectedNodes.Count > 1)
                {
                    p_device.Visible = false;
                    b_deleteDevice.Enabled = true;
                }
                else
                {
                    var selectedNode = tv_devices.SelectedNode;

                    // Only the root's child nodes are devices; the root itself has no Parent.
                    if (selectedNode.Parent != null)
                    {
                        LoadDeviceInformation(selectedNode);
                        b_deleteDevice.Enabled = true;
                    }
                    else
                    {
                        p_device.Visible = false;
                        b_deleteDevice.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here, for instance when there is no selected node, is logged and
                // leaves Delete disabled.
                JalvirixLog.WriteError(ex);
                b_deleteDevice.Enabled = false;
            }
        }

        /// <summary>
        /// Fills the device panel from the list entry at the node's position, which relies on the
        /// node Index matching the list position.
        /// </summary>
        private void LoadDeviceInformation(TreeNode selectedNode)
        {
            p_device.Location = p_devicesEmpty.Location;
            p_device.Visible = true;
            p_devicesEmpty.Visible = false;

            var devID = selectedNode.Index;

            // l_devID shows the stored index, and the change handlers later parse this text back
            // as the list position to save into.
            l_devID.Text = _devicesList[devID].index.ToString();
            tb_deviceName.Text = _devicesList[devID].name;

            // Setting a radio button raises rb_devPrimary_CheckedChanged. That handler saves only
            // if the cursor is over the radio buttons, so loading from the tree does not write the
            // device back.
            if (_devicesList[devID].isPrimary)
            {
                rb_devPrimary.Checked = true;
            }
            else
            {
                rb_devSecondary.Checked = true;
            }

            nb_devIdentifier.Value = _devicesList[devID].identifier;

            tb_devManufacturer.Text = _devicesList[devID].manufacturer;

            nb_devVersion.Value = _devicesList[devID].softVersion;
            nb_devMedia.Value = _devicesList[devID].medium;
            nb_deviceAddress.Value = _devicesList[devID].address;

            // Setting these raises the disable handlers, which toggle the matching fields.
            // EnableRedirectionControls then applies the final enabled state for the addressing
            // mode.
            cb_disableMan.Checked = _devicesList[devID].disabledMan;
            cb_disableMedium.Checked = _devicesList[devID].disabledMedium;
            cb_disableVersion.Checked = _devicesList[devID].disabledVersion;

            EnableRedirectionControls(_devicesList[devID].isPrimary);
        }

        /// <summary>
        /// Formats a value for display: -1 gives "FF" and any other number gives its decimal text,
        /// for example 12 gives "12".
        /// </summary>
        public string GetFFValue(int intValue)
        {
            if (intValue == -1)
            {
                return "FF";
            }

            var result = intValue.ToString();

            return result;
        }
        /// <summary>
        /// Enables/Disables the Redirection controls if the Primary mode is selected
        /// </summary>
        /// <param name="isPrimary">True if primary is selected</param>
        private void EnableRedirectionControls(bool isPrimary)
        {
            /* If Primary devices, disable Redirection controls */
            if (isPrimary)
            {
                // In primary mode only the address can be edited. Identifier, manufacturer,
                // version, medium and their disable boxes are all turned off.
                nb_devIdentifier.Enabled = false;
                tb_devManufacturer.Enabled = false;
                nb_devVersion.Enabled = false;
                nb_devMedia.Enabled = false;
                cb_disableMan.Enabled = false;
                cb_disableMedium.Enabled = false;
                cb_disableVersion.Enabled = false;

                nb_deviceAddress.Enabled = true;
            }
            /* If secondary enable redirection controls */
            else
            {
                // In secondary mode the identifier is always editable and the address box is
                // turned off. Each of manufacturer, version and medium is editable only while its
                // disable box is unchecked.
                nb_devIdentifier.Enabled = true;

                /* Manufacturer */
                if (cb_disableMan.Checked)
                {
                    tb_devManufacturer.Enabled = false;
                }
                else
                {
                    tb_devManufacturer.Enabled = true;
                }

                /* Version */
                if (cb_disableVersion.Checked)
                {
                    nb_devVersion.Enabled = false;
                }
                else
                {
                    nb_devVersion.Enabled = true;
                }

                /* Medium */
                if (cb_disableMedium.Checked)
                {
                    nb_devMedia.Enabled = false;
                }
                else
                {
                    nb_devMedia.Enabled = true;
                }

                cb_disableMan.Enabled = true;
                cb_disableMedium.Enabled = true;
                cb_disableVersion.Enabled = true;

                nb_deviceAddress.Enabled = false;
            }
        }

        /// <summary>
        /// Loads the devices list
        /// </summary>
        /// <param name="devices">M-Bus Devices to show on the treeview</param>
        internal void InitializeDevicesArray(List<MBUSDevice> devices)
        {
            // A new list is made, so adding or removing devices here does not change the list
            // object the caller passed in.
            _devicesList = new List<MBUSDevice>(devices.ToList());
        }

        

        private void control_Leave(object sender, EventArgs e)
        {
            // Forwards the Validated or Leave events of the general settings to the host
            // unchanged, with the control as sender.
            UpdateInfo(sender, e);
        }

        private void rb_devPrimary_CheckedChanged(object sender, EventArgs e)
        {
            // A change is saved only when the cursor is over either radio button. Otherwise, as
            // when LoadDeviceInformation sets the button while the cursor is on the tree, only the
            // enabled state of the controls is updated.
            var hasMouse = rb_devPrimary.ClientRectangle.Contains(rb_devPrimary.PointToClient(Cursor.Position)) || rb_devSecondary.ClientRectangle.Contains(rb_devSecondary.PointToClient(Cursor.Position));

            if ((tv_devices.SelectedNode != null) && (hasMouse))
            {
                // l_devID holds the list position of the device loaded into the panel.
                var selectedNode = Convert.ToInt32(l_devID.Text);

                SaveThisDevice(selectedNode);
                ModifyDevice(_devicesList[selectedNode], new MyEventArgs(true));
            }

            // Runs on every change, so the panel matches the mode even when nothing is saved.
            EnableRedirectionControls(rb_devPrimary.Checked);
        }

        /// <summary>
        /// Copies every field of the device panel into the list entry at selectedID. The enabled
        /// flag and the index keep their old values.
        /// </summary>
        private void SaveThisDevice(int selectedID)
        {
            var aux = _devicesList[selectedID];

            aux.name = tb_deviceName.Text;
            aux.isPrimary = rb_devPrimary.Checked;
            aux.manufacturer = tb_devManufacturer.Text;
            aux.identifier = (int)nb_devIdentifier.Value;
            aux.softVersion = (int)nb_devVersion.Value;
            aux.medium = (int)nb_devMedia.Value;
            aux.address = (int)nb_deviceAddress.Value;
            aux.disabledMan = cb_disableMan.Checked;
            aux.disabledMedium = cb_disableMedium.Checked;
            aux.disabledVersion = cb_disableVersion.Checked;

            // The edited entry is stored back at the same position.
            _devicesList[selectedID] = aux;
        }

        private void tb_deviceName_Validated(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode != null)
            {
                var selectedNode = Convert.ToInt32(l_devID.Text);

                // When the name is unchanged there is nothing to save, so no ModifyDevice is
                // raised and the tree is not touched.
                if (tb_deviceName.Text == _devicesList[selectedNode].name)
                {
                    return;
                }

                SaveThisDevice(selectedNode);

                ModifyDevice(_devicesList[selectedNode], new MyEventArgs(true));

                // Only a name change needs the tree text refreshed; the other fields go through
                // UpdateNoRefresh.
                UpdateDeviceTreeView(selectedNode);
            }
        }

        /// <summary>
        /// Updates the text and check of the child node whose Index equals selectedID and leaves
        /// every other node alone.
        /// </summary>
        private void UpdateDeviceTreeView(int selectedID)
        {
            foreach (TreeNode node in tv_devices.Nodes[0].Nodes)
            {
                if (selectedID == node.Index)
                {
                    node.Text = _devicesList[selectedID].name;
                    node.Checked = _devicesList[selectedID].enabled;
                }
            }
        }

        /// <summary>
        /// Adds nb_devToAdd devices, each either a default device or a copy of a template file, as
        /// both a list entry and a tree node.
        /// </summary>
        private void b_addDevice_Click(object sender, EventArgs e)
        {
            try
            {
                var nDevs = (int)nb_devToAdd.Value;

                bool hasTemplate = false;

                string fileName = "";

                if (cb_addTemplate.Checked)
                {
                    hasTemplate = true;
                }

                // The template is read once before anything is added, so a bad file stops the
                // whole click.
                if (hasTemplate)
                {
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Filter = "M-Bus Meter file (*.txt)|*.txt";

                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        fileName = ofd.FileName;
                    }
                    else
                    {
                        return;
                    }

                    // ImportDeviceFromFile reports failure with index -1 after showing its own
                    // message.
                    if (ImportDeviceFromFile(fileName).index == -1)
                    {
                        return;
                    }
                }

                for (int i = 0; i < nDevs; i++)
                {
                    // Example: with 118 devices and 5 requested, two are added, then the message
                    // shows and the loop stops.
                    if (_devicesList.Count == MAX_DEVICES)
                    {
                        MetroFramework.MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_mbus_maxDevices, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        break;
                    }

                    MBUSDevice dev = new MBUSDevice();

                    if (hasTemplate)
                    {
                        // The file is read again for each copy, so every copy takes the current
                        // list count as its index and name.
                        dev = ImportDeviceFromFile(fileName);
                    }
                    else
                    {
                        dev = CreateDefaultDevice();
                    }

                    /* Add registers to this device */
                    if (hasTemplate)
                    {
                        // Registers are built before Add, so their meterIndex equals the new
                        // device's position. AddRegisters then gets the count after Add, one
                        // higher: with 3 existing devices, meterIndex is 3 and the event argument
                        // is 4.
                        List<MBUSRegister> requestedRegisters = ImportRegistersFromFile(fileName, _devicesList.Count);

                        _devicesList.Add(dev);

                        AddRegisters(requestedRegisters, new MyEventArgs(_devicesList.Count));
                    }
                    else
                    {
                        _devicesList.Add(dev);
                    }

                    // The node is appended at the same position as the device, which keeps node
                    // Index and list position equal.
                    tv_devices.Nodes[0].Nodes.Add(GetDeviceTreeNode(_devicesList[_devicesList.Count - 1]));

                    // Only the last device of the batch passes true to the host.
                    if (i == (nDevs - 1))
                    {
                        AddDevice(_devicesList.Last(), new MyEventArgs(true));
                    }
                    else
                    {
                        AddDevice(_devicesList.Last(), new MyEventArgs(false));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a malformed register line from ImportRegistersFromFile,
                // ends the loop here and is only logged. Devices already added stay in place.
                JalvirixLog.WriteError("Unable to create MBUS device: " + ex.Message);
            }
        }

        private MBUSDevice CreateDefaultDevice()
        {
            // Example: with 3 devices, the new one gets index 3, name "Device 3" and address 4. It
            // starts disabled and in primary mode, with manufacturer, medium and version disabled.
            var newDevice = new MBUSDevice
            {
                index = _devicesList.Count,
                name = "Device " + _devicesList.Count.ToString(),
                enabled = false,
                address = _devicesList.Count + 1,
                manufacturer = "ABC",
                medium = 1,
                softVersion = 1,
                identifier = 0,
                isPrimary = true,
                disabledMan = true,
                disabledMedium = true,
                disabledVersion = true
            };

            return newDevice;
        }

        private MBUSDevice ImportDeviceFromFile(string fileName)
        {
            var device = new MBUSDevice();

            try
            {
                var lines = File.ReadAllLines(fileName);
                // The first line is split on semicolons: field 1 is the identifier, 2 the
                // manufacturer, 3 the medium and 5 the address.
                string[] meterHeaders = lines[0].Split(';');

                device.index = _devicesList.Count;
                device.name = "Device " + device.index.ToString();
                device.enabled = false;
                device.address = Convert.ToInt32(meterHeaders[5]);
                device.manufacturer = meterHeaders[2];
                device.medium = Convert.ToInt32(meterHeaders[3]);
                device.softVersion = Convert.ToInt32(4);
                device.identifier = Convert.ToInt32(meterHeaders[1]);
                // Template devices always start disabled and in primary mode, and take their index
                // and name from the current list count.
                device.isPrimary = true;

                return device;
            }
            catch (Exception ex)
            {
                MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.mbus_error_invalidMeterFile, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                JalvirixLog.WriteError("Unable to read Meter file. Error: " + ex.Message);
                // An index of -1 tells b_addDevice_Click that the file cannot be used.
                device.index = -1;
                return device;
            }
        }

        /// <summary>
        /// Reads one register from each line after the header line, splitting it on semicolons into
        /// number, description, units and scale, and tags each one with deviceIndex. A file holding
        /// only the header gives an empty list, and errors are not caught here.
        /// </summary>
        private List<MBUSRegister> ImportRegistersFromFile(string fileName, int deviceIndex)
        {
            List<MBUSRegister> requestedRegisters = new List<MBUSRegister>();

            var lines = File.ReadAllLines(fileName);

            for (int i = 1; i < lines.Length; i++)
            {
                MBUSRegister newReg = new MBUSRegister();

                string[] data = lines[i].Split(';');

                newReg.regNum = Convert.ToInt32(data[0]);
                newReg.description = data[1];
                newReg.units = data[2];
                newReg.scale = data[3];
                newReg.meterIndex = deviceIndex;

                requestedRegisters.Add(newReg);
            }

            return requestedRegisters;
        }

        /// <summary>
        /// Get a Tree Node from the parent device root
        /// </summary>
        /// <param name="dev">A MBUS Device</param>
        /// <returns>Tree Node</returns>
        private TreeNode GetDeviceTreeNode(MBUSDevice dev)
        {
            // The node is keyed and labelled by the device name, and its check box follows the
            // enabled flag.
            TreeNode newNode = new TreeNode
            {
                Name = dev.name,
                Text = dev.name,
                Checked = dev.enabled
            };

            return newNode;
        }

        /// <summary>
        /// Turns check changes on device nodes into enabled-flag updates and ModifyDevice events.
        /// It tells a direct click on a node apart from checks that arrive in a series.
        /// </summary>
        private void tv_devices_AfterCheck(object sender, TreeViewEventArgs e)
        {
            var ev = ModifyDevice;

            // StopUpdate is raised on every check event, including the root's and those skipped
            // while autoCheckNode is set.
            StopUpdate(null, new MyEventArgs());

            // The node's bounds are moved into screen coordinates and widened by 50 pixels on each
            // side, so they can be compared with Cursor.Position.
            Point location = tv_devices.PointToScreen(new Point(0, 0));
            location.X += e.Node.Bounds.X;
            location.Y += e.Node.Bounds.Y;
            Rectangle boundsOfNode = new Rectangle(location.X, location.Y, e.Node.Bounds.Width, e.Node.Bounds.Height);
            boundsOfNode.Inflate(50, 0);

            // A cursor inside those bounds means this node itself was clicked, so its change goes
            // out at once with true.
            if (boundsOfNode.Contains(Cursor.Position) && e.Node.Parent != null && !autoCheckNode)
            {
                var aux = _devicesList[e.Node.Index];

                aux.enabled = tv_devices.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked;

                _devicesList[e.Node.Index] = aux;

                ev(aux, new MyEventArgs(true));
            }
            else if (e.Node.Parent != null && !autoCheckNode)
            {
                // Example: with 4 device nodes, the third such event brings the counter to 3,
                // which equals Count - 1, and passes true; the other events pass false.
                updateNodeCounter++;

                if (updateNodeCounter == (e.Node.Parent.Nodes.Count - 1))
                {
                    var aux = _devicesList[e.Node.Index];

                    aux.enabled = tv_devices.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked;

                    _devicesList[e.Node.Index] = aux;

                    ev(aux, new MyEventArgs(true));
                }
                else
                {
                    var aux = _devicesList[e.Node.Index];

                    aux.enabled = tv_devices.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked;

                    _devicesList[e.Node.Index] = aux;

                    ev(aux, new MyEventArgs(false));
                }
            }
            else if (e.Node.Parent == null && !autoCheckNode)
            {
                // The root's own check event resets the counter for the next series.
                updateNodeCounter = 0;
            }
        }

        /// <summary>
        /// Deletes every selected device node after confirmation, raising RemoveDevice for each one
        /// and passing true only for the last.
        /// </summary>
        private void b_deleteDevice_Click(object sender, EventArgs e)
        {
            DialogResult retRes = MetroFramework.MetroMessageBox.Show(this, Properties.Resources.message_deleteMBMDev, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if ((retRes == DialogResult.No) || (retRes == DialogResult.Cancel))
            {
                return;
            }

            // Sorting by Index makes deletion run from the lowest position up.
            tv_devices.SelectedNodes = tv_devices.SelectedNodes.OrderBy(x => x.Index).ToList();

            List<TreeNode> selectedNodes = new List<TreeNode>(tv_devices.SelectedNodes.ToList());

            foreach (TreeNode node in selectedNodes)
            {
                // If the root is among the selected nodes, nothing is deleted.
                if (node.Parent == null)
                {
                    return;
                }
            }

            for (int i = 0; i < selectedNodes.Count; i++)
            {
                // Each node leaves the tree right after its device leaves the list, so later
                // nodes' Index values drop in step with the list. Example: deleting nodes 1 and 3
                // of five removes position 1 first, then old node 3 has Index 2, which matches
                // list position 2.
                var aux = _devicesList[selectedNodes[i].Index];

                RemoveDeviceFromList(aux);
                tv_devices.Nodes[0].Nodes.Remove(selectedNodes[i]);

                if (i == (selectedNodes.Count - 1))
                    RemoveDevice(aux, new MyEventArgs(true));
                else
                    RemoveDevice(aux, new MyEventArgs(false));
            }

            tv_devices.SelectedNodes.Clear();

            // With no devices left, the placeholder replaces the device panel.
            if (tv_devices.Nodes[0].Nodes.Count == 0)
            {
                p_device.Visible = false;
                p_devicesEmpty.Visible = true;
            }
            else
            {
                tv_devices.SelectedNode = tv_devices.Nodes[0].Nodes[0]; /* Select first node, no multiselect needed */
                tv_devices.SelectedNodes.Add(tv_devices.Nodes[0].Nodes[0]); /* Add it to multiselect, multiselect needed for checks updates */
            }
        }

        /// <summary>
        /// Removes the entry at the deleted device's index, which must equal its list position,
        /// then lowers every larger index by one. Example: deleting index 2 from indexes 0 to 4
        /// leaves 0, 1, 2, 3.
        /// </summary>
        private void RemoveDeviceFromList(MBUSDevice deletedDevice)
        {
            /* Remove from list */
            _devicesList.RemoveAt(deletedDevice.index);

            /* Update indexes */
            for (int i = 0; i < _devicesList.Count; i++)
            {
                if (_devicesList[i].index > deletedDevice.index)
                {
                    var aux = _devicesList[i];

                    aux.index--;

                    _devicesList[i] = aux;
                }
            }
        }

        

        /// <summary>
        /// Saves the panel into the device named by l_devID and tells the host without changing the
        /// tree text. The address, identifier, manufacturer, version, medium and disable boxes use
        /// it on Validated.
        /// </summary>
        private void UpdateNoRefresh(object sender, EventArgs e)
        {
            var selectedNode = Convert.ToInt32(l_devID.Text);

            SaveThisDevice(selectedNode);

            ModifyDevice(_devicesList[selectedNode], new MyEventArgs(true));
        }

        private void HexaValidation(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the length is checked. Exactly three characters passes; anything else shows the
            // error and cancels validation, so focus stays in the box and UpdateNoRefresh does not
            // run.
            string text = ((MetroFramework.Controls.MetroTextBox)sender).Text;

            if (text.Length != 3)
            {
                MetroFramework.MetroMessageBox.Show(System.Windows.Forms.Application.OpenForms[0], Properties.Resources.message_errorHex, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        private bool CheckIsNumeric(string text)
        {
            // True only for one or more digits and nothing else, so an empty string gives false.
            bool IsNumeric = Regex.IsMatch(text, @"^\d+$");

            if (IsNumeric)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Opens the discovery dialog. On OK it replaces or extends the device list with what was
        /// found, tells the host and rebuilds the tree.
        /// </summary>
        private void b_scanDevices_Click(object sender, EventArgs e)
        {
            if ((_mComm == null) || (!_mComm.Connected))
            {
                MetroFramework.MetroMessageBox.Show(this, "Not connected!", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The dialog is disposed when the using block ends, after its results have been read.
            using (frmDiscoverMBUS frmdiscovermbus = new frmDiscoverMBUS(_mComm, maxMeters, maxRegisters, 0, 0, _myProject))
            {
                frmdiscovermbus.ShowDialog();

                if (frmdiscovermbus.DialogResult == DialogResult.OK)
                {
                    var ev = InitializeDevices;

                    List<MBUSRegister> requestedRegisters;

                    if (frmdiscovermbus._mbusDevices != null)
                    {
                        // Any mode other than 0, 1 or 2 leaves the list unchanged and raises no
                        // event; the tree is still rebuilt.
                        int mode = frmdiscovermbus.exportMode;

                        switch (mode)
                        {
                            case 0: /* Replace devices + Registers */

                                // From here on the form works on the dialog's own list object, not
                                // on a copy.
                                _devicesList = frmdiscovermbus._mbusDevices;
                                requestedRegisters = frmdiscovermbus._savedRegisters;

                                /* Update indexes */
                                for (int i = 0; i < _devicesList.Count; i++)
                                {
                                    var aux = _devicesList[i];
                                    aux.index = i;
                                    _devicesList[i] = aux;
                                }

                                ev(_devicesList, new MyEventArgs(true, requestedRegisters, 0));
                                break;
                            case 1: /* Import Devices ONLY */

                                _devicesList = frmdiscovermbus._mbusDevices;
                                requestedRegisters = frmdiscovermbus._savedRegisters;

                                /* Update indexes */
                                for (int i = 0; i < _devicesList.Count; i++)
                                {
                                    var aux = _devicesList[i];
                                    aux.index = i;
                                    _devicesList[i] = aux;
                                }

                                ev(_devicesList, new MyEventArgs(false, requestedRegisters, 0));
                                break;

                            case 2: // Import Devices + Registers only (keep existing devices)
                                // Example: with 3 existing devices and 2 found, the found devices
                                // get indexes 3 and 4 and the event carries offset 3.
                                int offSet = _devicesList.Count;
                                requestedRegisters = frmdiscovermbus._savedRegisters;
                                _devicesList.AddRange(frmdiscovermbus._mbusDevices);

                                /* Update indexes */
                                for (int i = 0; i < _devicesList.Count; i++)
                                {
                                    var aux = _devicesList[i];
                                    aux.index = i;
                                    _devicesList[i] = aux;
                                }

                                ev(_devicesList, new MyEventArgs(false, requestedRegisters, offSet));
                                break;
                        }

                        // With autoCheckNode set, the SetChecked calls below do not update devices
                        // or raise ModifyDevice.
                        this.autoCheckNode = true;

                        tv_devices.Nodes[0].Nodes.Clear();

                        foreach (var device in _devicesList)
                        {
                            var deviceNode = GetDeviceTreeNode(device);

                            tv_devices.Nodes[0].Nodes.Add(deviceNode);

                            // The check state is set through TriStateTreeView as well as through
                            // the node's Checked flag.
                            if (deviceNode.Checked)
                            {
                                tv_devices.SetChecked(deviceNode, TriStateTreeView.CheckState.Checked);
                            }
                            else
                            {
                                tv_devices.SetChecked(deviceNode, TriStateTreeView.CheckState.Unchecked);
                            }
                        }

                        this.autoCheckNode = false;

                        if (tv_devices.Nodes[0].Nodes.Count > 0)
                        {
                            // Selecting the first device loads it into the panel through
                            // tv_devices_AfterSelect.
                            tv_devices.SelectedNode = tv_devices.Nodes[0].Nodes[0];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validating runs when focus leaves the tree. The selected node is painted as highlighted
        /// and remembered, so AfterSelect can undo the colours later.
        /// </summary>
        private void tv_devices_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Set BackColor and ForeColor of selectedNode.
                tv_devices.SelectedNode.BackColor = System.Drawing.SystemColors.Highlight;
                tv_devices.SelectedNode.ForeColor = System.Drawing.Color.White;
                previousSelectedNode = tv_devices.SelectedNode;
            }
            catch (Exception ex)
            {
                // With no selected node, the failed access is logged and nothing is highlighted.
                JalvirixLog.WriteError(ex);
            }
        }

        private void cb_disableMan_CheckedChanged(object sender, EventArgs e)
        {
            // The manufacturer box is editable only while its disable box is unchecked; the
            // version and medium handlers below follow the same rule.
            if (cb_disableMan.Checked)
            {
                tb_devManufacturer.Enabled = false;
            }
            else
            {
                tb_devManufacturer.Enabled = true;
            }
        }

        private void cb_disableVersion_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_disableVersion.Checked)
            {
                nb_devVersion.Enabled = false;
            }
            else
            {
                nb_devVersion.Enabled = true;
            }
        }

        private void cb_disableMedium_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_disableMedium.Checked)
            {
                nb_devMedia.Enabled = false;
            }
            else
            {
                nb_devMedia.Enabled = true;
            }
        }

        private void frmExternalMBUS_MouseClick(object sender, MouseEventArgs e)
        {
            this.Focus(); // Hide Numeric Cursors
        }

        private void cb_advancedConfig_CheckedChanged(object sender, EventArgs e)
        {
            // The advanced settings panel is visible only while this box is checked.
            if (cb_advancedConfig.Checked)
            {
                p_advanced.Visible = true;
            }
            else
            {
                p_advanced.Visible = false;
            }
        }

        private void b_advParams_Click(object sender, EventArgs e)
        {
            // Forwards the click unchanged to the host, which handles the timeout parameters.
            ManageTimeouts(sender, e);
        }

        private void cb_resetOnStart_CheckedChanged(object sender, EventArgs e)
        {
            // The reset subcode option is shown only while reset on start is checked.
            if (cb_resetOnStart.Checked)
            {
                p_resetSubcode.Visible = true;
            }
            else
            {
                p_resetSubcode.Visible = false;
            }
        }
    }
}
