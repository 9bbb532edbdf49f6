/*
 * Edits a project's list of M-Bus meters and the bus settings shown beside them. The owner passes
 * in the meters, the internal protocol and the gateway link through the three internal Initialize
 * methods, and attaches a handler to every event. The form then keeps _devicesList and the
 * children of the first tree root in step while the user adds, clones, adds from a template,
 * scans, edits or deletes meters. Most changes build a new MbusDevice from the stored one, write
 * it back by list position and report it through an event. Bus settings are not stored here;
 * UpdateInfo tells the owner to read them from the public controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using QuameTix.JalvirixUtils;
using SelroTor;
using QuameTix.Projects;
using MetroFramework;
using System.Text.RegularExpressions;

namespace QuameTix.Protocols.MBUS.External
{
    /// <summary>
    /// Meter list editor for the M-Bus side of a project. The tree's first root node holds one
    /// child per meter. A child's Index is used directly as its position in _devicesList, and each
    /// device's Index is kept equal to that position. Every add, remove and rescan must keep the
    /// three in step.
    /// </summary>
    public class frmExternalMbus : Form
    {
        /// <summary>
        /// These events are raised without a null check, so a handler must be attached to each one
        /// before the action that raises it.
        /// </summary>
        public event EventHandler UpdateInfo;
        public event EventHandler ManageTimeouts;
        #region Event Handlers
        /// <summary>
        /// Most events in this region pass the subject of the change as sender: the meter itself, a
        /// copy of it, a template, or the whole list for InitializeDevices. StopUpdate passes null.
        /// MyEventArgs carries the flags, registers and source meter.
        /// </summary>
        public event EventHandler<MyEventArgs> AddDevice;
        public event EventHandler<MyEventArgs> ModifyDevice;
        public event EventHandler<MyEventArgs> RemoveDevice;
        public event EventHandler<MyEventArgs> CreateTemplate;
        public event EventHandler<MyEventArgs> StopUpdate;
        public event EventHandler<MyEventArgs> AddTemplate;
        public event EventHandler<MyEventArgs> CloneDevice;
        public event EventHandler<MyEventArgs> InitializeDevices;
        #endregion

        #region Local variables
        /// <summary>
        /// Null until InitializeDevicesArray runs, so any tree event that reaches this list before
        /// then throws. Edits never change a stored entry in place: they build a new MbusDevice
        /// from it and assign that back to the same slot.
        /// </summary>
        List<MbusDevice> _devicesList;
        /// <summary>
        /// Public, so code outside this form can also set it to make tv_devices_AfterCheck skip its
        /// per-meter handling.
        /// </summary>
        public bool autoCheckNode = false;
        /// <summary>
        /// Checked before adding, cloning or adding from a template. nb_devToAdd allows up to 255,
        /// so the add loop must test this on every pass.
        /// </summary>
        const int MAX_DEVICES = 120;
        /// <summary>
        /// Passed unchanged to frmDiscoverMbus on each scan.
        /// </summary>
        V6CommObject _mComm = null;
        /// <summary>
        /// Passed to frmDiscoverMbus together with maxRegisters on each scan.
        /// </summary>
        int maxMeters;  // Max number of Meter devices that the meter connected can have
        int maxRegisters; // Max number of registers that the meter connected can have
        #endregion
        /// <summary>
        /// Wired to Load in InitializeComponent, so every control it touches already exists when it
        /// runs.
        /// </summary>
        private void frmExternalMBUS_Load(object sender, EventArgs e)
        {
            TabOrderManager tabOrderManager = new TabOrderManager(this);
            tabOrderManager.SetTabOrder();
            SetCustomTooltips();
            // The add, editor and multi-delete panels share one spot; only their visibility
            // decides which one shows.
            p_addDevice.Location = p_device.Location;
            p_devDeleteMultiple.Visible = false;
            // Reports the form's Name, which InitializeComponent sets to "frmExternalMbus".
            JalvirixAnalytics.TrackScreen(this.Name);
        }
        /// <summary>
        /// Kept only to be handed to frmDiscoverMbus when a scan starts.
        /// </summary>
        private JalvirixProject _myProject;
        /// <summary>
        /// Builds the controls but not the meter list; the owner must still call
        /// InitializeDevicesArray before the tree is used.
        /// </summary>
        public frmExternalMbus(JalvirixProject myProject)
        {
            _myProject = myProject;
            InitializeComponent();
        }

        /// <summary>
        /// Pairs each control with a string from the project resources. Changing a tooltip's text
        /// therefore means editing the resources, not this method.
        /// </summary>
        private void SetCustomTooltips()
        {
            tt_mbus.SetToolTip(cb_baudrate, Properties.Resources.tooltip_mbus_cb_baudrate);
            tt_mbus.SetToolTip(nb_pollPeriod, Properties.Resources.tooltip_mbus_nb_pollPeriod);
            tt_mbus.SetToolTip(cb_contPolling, Properties.Resources.tooltip_mbus_cb_contPolling);
            tt_mbus.SetToolTip(b_scanDevices, Properties.Resources.tooltip_mbus_b_scanDevices);
            tt_mbus.SetToolTip(tb_deviceName, Properties.Resources.tooltip_mbus_tb_deviceName);
            tt_mbus.SetToolTip(rb_devPrimary, Properties.Resources.tooltip_mbus_rb_devPrimary);
            tt_mbus.SetToolTip(rb_devSecondary, Properties.Resources.tooltip_mbus_rb_devPrimary);
            tt_mbus.SetToolTip(nb_deviceAddress, Properties.Resources.tooltip_mbus_nb_deviceAddress);
            tt_mbus.SetToolTip(tb_devIdentifier, Properties.Resources.tooltip_mbus_tb_devIdentifier);
            tt_mbus.SetToolTip(tb_devManufacturer, Properties.Resources.tooltip_mbus_tb_devManufacturer);
            tt_mbus.SetToolTip(nb_devVersion, Properties.Resources.tooltip_mbus_tb_devVersion);
            tt_mbus.SetToolTip(nb_devMedia, Properties.Resources.tooltip_mbus_tb_devMedia);
            tt_mbus.SetToolTip(cb_disableMan, Properties.Resources.tooltip_mbus_cb_disableMan);
            tt_mbus.SetToolTip(cb_disableVersion, Properties.Resources.tooltip_mbus_cb_disableVersion);
            tt_mbus.SetToolTip(cb_disableMedium, Properties.Resources.tooltip_mbus_cb_disableMedium);
            tt_mbus.SetToolTip(nb_devToAdd, Properties.Resources.tooltip_mbus_nb_devToAdd);
            tt_mbus.SetToolTip(b_deviceDelete, Properties.Resources.tooltip_mbus_b_deleteDevice);
            tt_mbus.SetToolTip(b_templateMBUS, Properties.Resources.tooltip_mbm_b_templateRTU);
            tt_mbus.SetToolTip(b_devExportTemplate, Properties.Resources.tooltip_mbm_b_devExportTemplate);
            tt_mbus.SetToolTip(cb_readOnStart, Properties.Resources.tooltip_mbus_cb_readOnStart);
            tt_mbus.SetToolTip(cb_resetOnStart, Properties.Resources.tooltip_mbus_cb_resetOnStart);
            tt_mbus.SetToolTip(b_advParams, Properties.Resources.tooltip_mbus_b_advParams);
        }

        /// <summary>
        /// Must be called before a bus scan. Without it, the scan button only reports that no
        /// gateway is connected.
        /// </summary>
        internal void InitializeComms(V6CommObject mComm)
        {
            _mComm = mComm;
        }

        #region TreeView Methods
        /// <summary>
        /// The tree is set to owner-draw in the designer; this hands every node back to the default
        /// drawing.
        /// </summary>
        private void tv_devices_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Holds the node last highlighted by tv_devices_Validating. It is kept after its colors
        /// are restored, so each later AfterSelect resets that same node's colors again.
        /// </summary>
        public TreeNode previousSelectedNode = null;
        /// <summary>
        /// Chooses the right-hand panel for the selection. A root node shows the add panel and a
        /// single meter loads the editor. A multi-selection shows bulk delete only when no root
        /// node is among them. Errors, such as having no selected node, are logged instead of
        /// thrown.
        /// </summary>
        private void tv_devices_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Undoes the highlight painted in tv_devices_Validating when the tree last lost
                // focus.
                if (previousSelectedNode != null)
                {
                    previousSelectedNode.BackColor = tv_devices.BackColor;
                    previousSelectedNode.ForeColor = tv_devices.ForeColor;
                }

                // SelectedNodes is the tree's own multi-selection list. All three panels are
                // hidden first, so at most the delete panel can reappear.
                if (tv_devices.SelectedNodes.Count > 1)
                {
                    p_device.Visible = false;
                    p_addDevice.Visible = false;
                    p_devDeleteMultiple.Visible = false;

                    // A root node anywhere in the selection leaves all three panels hidden, so
                    // nothing can be deleted from that state.
                    if (!tv_devices.SelectedNodes.Exists(x => x.Parent == null))
                    {
                        p_devDeleteMultiple.Location = p_device.Location;
                        p_devDeleteMultiple.Visible = true;
                    }
                }
                else
                {
                    p_devDeleteMultiple.Visible = false;

                    var selectedNode = tv_devices.SelectedNode;
                    // Meter nodes have a parent; the root nodes loaded in InitializeComponent have
                    // none.
                    if (selectedNode.Parent != null)
                    {
                        p_addDevice.Visible = false;
                        LoadDeviceInformation(selectedNode);
                    }
                    else
                    {
                        // A root node hides the editor, and the add panel is moved onto the
                        // editor's spot.
                        p_device.Visible = false;
                        p_addDevice.Visible = true;
                        p_addDevice.Location = p_device.Location;
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
        }
        #endregion

        #region Meter Editor Methods
        /// <summary>
        /// Public so the owner can read the poll period. The designer limits it to 1 through 65535
        /// and starts it at 2. Its Validated raises UpdateInfo.
        /// </summary>
        public NumericBoxEx nb_pollPeriod;
        /// <summary>
        /// Holds the enum's default value until InitializeInternalProtocol runs. Read only by
        /// b_templateMBUS_Click to choose the project type for the template dialog.
        /// </summary>
        private Internal_Protocol _internalProtocol;
        /// <summary>
        /// Fills the editor from the meter whose list position equals the node's Index. Setting the
        /// radio buttons here raises their CheckedChanged, and the cursor test in
        /// rb_devPrimary_CheckedChanged keeps that from saving.
        /// </summary>
        private void LoadDeviceInformation(TreeNode selectedNode)
        {
            p_device.Visible = true;

            // Example: the third meter node has Index 2 and loads _devicesList[2].
            int selectedDevice = selectedNode.Index;
            tb_deviceName.Text = _devicesList[selectedDevice].Name;

            if (_devicesList[selectedDevice].IsPrimary)
                rb_devPrimary.Checked = true;
            else
                rb_devSecondary.Checked = true;

            tb_devIdentifier.Text = _devicesList[selectedDevice].Identifier;
            tb_devManufacturer.Text = _devicesList[selectedDevice].Manufacturer;
            // The boxes take decimal values; the int fields widen to decimal implicitly. The
            // designer sets a maximum of 255 for version and medium and 65535 for the address.
            nb_devVersion.Value = _devicesList[selectedDevice].SoftVersion;
            nb_devMedia.Value = _devicesList[selectedDevice].Medium;
            nb_deviceAddress.Value = _devicesList[selectedDevice].Address;
            cb_disableMan.Checked = _devicesList[selectedDevice].DisabledMan;
            cb_disableMedium.Checked = _devicesList[selectedDevice].DisabledMedium;
            cb_disableVersion.Checked = _devicesList[selectedDevice].DisabledVersion;
            // Runs last because it reads the three disable boxes loaded just above.
            EnableRedirectionControls(_devicesList[selectedDevice].IsPrimary);
        }

        /// <summary>
        /// -1 is shown as "FF" and any other value in decimal, so 12 gives "12", not "C".
        /// </summary>
        public string GetFFValue(int intValue)
        {
            if (intValue == -1)
                return "FF";
            else
                return intValue.ToString();
        }
        #endregion

        #region Device methods
        /// <summary>
        /// Primary addressing makes only the address editable. Secondary addressing locks the
        /// address and unlocks the identifier and the three disable boxes. Manufacturer, version
        /// and medium stay locked while their disable box is checked.
        /// </summary>
        private void EnableRedirectionControls(bool isPrimary)
        {
            if (isPrimary)
            {
                tb_devIdentifier.Enabled = false;
                tb_devManufacturer.Enabled = false;
                nb_devVersion.Enabled = false;
                nb_devMedia.Enabled = false;
                cb_disableMan.Enabled = false;
                cb_disableMedium.Enabled = false;
                cb_disableVersion.Enabled = false;
                nb_deviceAddress.Enabled = true;
            }
            else
            {
                tb_devIdentifier.Enabled = true;
                // Applies, in one pass, the same rule the three cb_disable handlers apply one box
                // at a time. It runs when the addressing mode changes or a meter loads.
                if (cb_disableMan.Checked)
                    tb_devManufacturer.Enabled = false;
                else
                    tb_devManufacturer.Enabled = true;
                if (cb_disableVersion.Checked)
                    nb_devVersion.Enabled = false;
                else
                    nb_devVersion.Enabled = true;
                if (cb_disableMedium.Checked)
                    nb_devMedia.Enabled = false;
                else
                    nb_devMedia.Enabled = true;
                cb_disableMan.Enabled = true;
                cb_disableMedium.Enabled = true;
                cb_disableVersion.Enabled = true;
                nb_deviceAddress.Enabled = false;
            }
        }

        /// <summary>
        /// Builds a new list, so adding or removing meters here leaves the caller's list as it was.
        /// </summary>
        internal void InitializeDevicesArray(List<MbusDevice> devices)
        {
            // ToList throws ArgumentNullException if devices is null.
            _devicesList = new List<MbusDevice>(devices.ToList<MbusDevice>());
        }

        internal void InitializeInternalProtocol(Internal_Protocol internalProtocol)
        {
            // Read only by b_templateMBUS_Click.
            _internalProtocol = internalProtocol;
        }

        /// <summary>
        /// Wired to Validated of the general settings and to Leave of the baud rate box.
        /// </summary>
        private void control_Leave(object sender, EventArgs e)
        {
            // The handler receives the control that lost focus as sender and reads the settings
            // from the public controls, since this form keeps no copy of them.
            UpdateInfo(sender, e);
        }
        /// <summary>
        /// Shared by both radio buttons. The change is saved only when the mouse is over one of
        /// them, so changes made in code, as in LoadDeviceInformation, do not count as edits.
        /// </summary>
        private void rb_devPrimary_CheckedChanged(object sender, EventArgs e)
        {
            // Cursor.Position is in screen coordinates. PointToClient converts it for each button,
            // and the ClientRectangle test checks whether it lands inside that button.
            bool isClickControl = rb_devPrimary.ClientRectangle.Contains(rb_devPrimary.PointToClient(Cursor.Position)) || rb_devSecondary.ClientRectangle.Contains(rb_devSecondary.PointToClient(Cursor.Position));

            // Uses the non-short-circuit &. Both operands are plain bools already computed, so the
            // result matches &&.
            if ((this.tv_devices.SelectedNode != null) & isClickControl)
            {
                // selectedID is the node's position and selectedIndex is the Index stored in that
                // meter. Under the class invariant they are equal, so the save goes back into the
                // slot the editor was loaded from.
                int selectedID = this.tv_devices.SelectedNode.Index;
                int selectedIndex = _devicesList[selectedID].Index;

                SaveThisDevice(selectedIndex);
                ModifyDevice(_devicesList[selectedIndex], new MyEventArgs(true));
            }
            // Runs whether or not a save happened, so the enabled fields follow the buttons even
            // when the change came from code.
            EnableRedirectionControls(rb_devPrimary.Checked);
        }

        /// <summary>
        /// Writes the editor fields into a copy of the meter at selectedID and stores the copy back
        /// in that slot. Fields the editor does not show, such as Index and Enabled, are not set
        /// here.
        /// </summary>
        private void SaveThisDevice(int selectedID)
        {
            MbusDevice dev = new MbusDevice(_devicesList[selectedID]);

            dev.Name = tb_deviceName.Text;
            dev.IsPrimary = rb_devPrimary.Checked;
            dev.Manufacturer = tb_devManufacturer.Text;
            dev.Identifier = tb_devIdentifier.Text;
            dev.SoftVersion = (int)nb_devVersion.Value;
            dev.Medium = (int)nb_devMedia.Value;
            dev.Address = (int)nb_deviceAddress.Value;
            dev.DisabledMan = cb_disableMan.Checked;
            dev.DisabledMedium = cb_disableMedium.Checked;
            dev.DisabledVersion = cb_disableVersion.Checked;

            // The tree node is not touched here. Callers that change the name follow up with
            // UpdateDeviceTreeView.
            _devicesList[selectedID] = dev;
        }

        private void tb_deviceName_Validated(object sender, EventArgs e)
        {
            // Skips the case with no selection or with a root node selected. Neither has a meter
            // to save into.
            if (this.tv_devices.SelectedNode != null && this.tv_devices.SelectedNode.Parent != null)
            {                
                int deviceID = tv_devices.SelectedNode.Index;
                int selectedIndex = _devicesList[deviceID].Index;

                // An unchanged name skips the save, the owner notification and the tree refresh.
                if (this.tb_deviceName.Text == _devicesList[selectedIndex].Name)
                    return;
                
                SaveThisDevice(selectedIndex);
                ModifyDevice(_devicesList[selectedIndex], new MyEventArgs(true));
                // Needed only on this path, because the name is the only saved field the node
                // shows.
                UpdateDeviceTreeView(selectedIndex);
            }
        }

        /// <summary>
        /// The designer limits it to 1 through 255 and starts it at 1. It is read only by
        /// b_addDevice_Click.
        /// </summary>
        private NumericBoxEx nb_devToAdd;
        /// <summary>
        /// Rewrites the text and check mark of the meter node whose Index equals selectedID.
        /// </summary>
        private void UpdateDeviceTreeView(int selectedID)
        {
            // Matches the child whose position equals selectedID, the same node as
            // Nodes[0].Nodes[selectedID]. An id out of range matches nothing instead of throwing.
            // Nodes[0] must exist.
            foreach (TreeNode node in this.tv_devices.Nodes[0].Nodes)
            {
                if (selectedID == node.Index)
                {
                    node.Text = _devicesList[selectedID].Name;
                    node.Checked = _devicesList[selectedID].Enabled;
                }
            }
        }

        /// <summary>
        /// Adds nb_devToAdd default meters. Only the last notification of the batch carries true.
        /// </summary>
        private void b_addDevice_Click(object sender, EventArgs e)
        {
            try
            {
                // The decimal value is cast to int. The designer range keeps it between 1 and 255.
                int devicesToAdd = (int)nb_devToAdd.Value;
                for (int i = 0; i < devicesToAdd; i++)
                {
                    // If the limit is reached mid-batch, the meters already added stay and the
                    // rest are dropped after the message.
                    if (_devicesList.Count == MAX_DEVICES)
                    {
                        MetroMessageBox.Show(this.TopLevelControl, Properties.Resources.message_mbus_maxDevices, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    MbusDevice dev = new MbusDevice();
                    // CreateDefaultDevice reads _devicesList.Count, so each pass numbers the next
                    // meter one higher. Example: starting from 3 meters, adding 2 gives "Device 3"
                    // and then "Device 4".
                    dev = CreateDefaultDevice();
                    _devicesList.Add(dev);
                    // The node is built from the entry just appended. Its position under the root
                    // equals the list position only while the tree and list had the same length
                    // before.
                    this.tv_devices.Nodes[0].Nodes.Add(GetDeviceTreeNode(_devicesList[_devicesList.Count - 1]));

                    if (i == (devicesToAdd - 1))
                        AddDevice(_devicesList.Last(), new MyEventArgs(true));
                    else
                        AddDevice(_devicesList.Last(), new MyEventArgs(false));
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged. Meters and nodes added before the exception stay,
                // and the owner was notified for each of them.
                JalvirixLog.WriteError("Unable to create MBUS device: " + ex.Message);
            }
        }

        /// <summary>
        /// Requires a selected meter node; the template is built from a copy of that meter.
        /// </summary>
        private void b_devExportTemplate_Click(object sender, EventArgs e)
        {
            MbusDevice myDevice = new MbusDevice(_devicesList[tv_devices.SelectedNode.Index]);
            // The template is built from a copy, so the listener cannot change the stored meter
            // through this sender.
            CreateTemplate(myDevice, new MyEventArgs());
        }

        /// <summary>
        /// Public. The designer caps it at 255 and starts it at 2. Its Validated saves through
        /// UpdateNoRefresh, as nb_devVersion's does.
        /// </summary>
        public NumericBoxEx nb_devMedia;
        public NumericBoxEx nb_devVersion;

        /// <summary>
        /// Clones the selected meter the number of times chosen in the dialog. Unlike adding, the
        /// whole batch is refused when it would pass MAX_DEVICES.
        /// </summary>
        private void b_devClone_Click(object sender, EventArgs e)
        {
            // The dialog is given MAX_DEVICES and is disposed when the using block ends, after
            // NumOfDevices has been read.
            using (frmCloneCount frmCloneCount = new frmCloneCount(MAX_DEVICES))
            {
                frmCloneCount.ShowDialog();

                // Only Cancel aborts. Any other result goes on with the count from NumOfDevices.
                if (frmCloneCount.DialogResult == DialogResult.Cancel)
                    return;

                int clonesNumber = frmCloneCount.NumOfDevices;

                // Only children of the first root node are cloned.
                if (tv_devices.SelectedNode.Parent.Index == 0)
                {
                    // Example: with 118 meters, asking for 3 clones gives 121, which is more than
                    // 120, so nothing is added.
                    if (_devicesList.Count + clonesNumber > MAX_DEVICES)
                    {
                        MetroMessageBox.Show(this, Properties.Resources.message_mbus_maxDevices, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    for (int i = 0; i < clonesNumber; i++)
                    {
                        // The selected node stays on the source meter, so every clone is made from
                        // the source, not from the previous clone.
                        MbusDevice dev = new MbusDevice(_devicesList[tv_devices.SelectedNode.Index]);

                        // i becomes the name suffix and also ends the loop, so the suffixes run 0,
                        // 1, 2 and so on.
                        CreateDevice(dev, i);
                        // The parent is the first root because of the check above, so the new node
                        // lines up with the list entry just appended.
                        tv_devices.SelectedNode.Parent.Nodes.Add(GetDeviceTreeNode(_devicesList[_devicesList.Count - 1]));

                        // The source copy travels with each notification; only the last one
                        // carries true.
                        if (i == (clonesNumber - 1))
                            CloneDevice(_devicesList.Last(), new MyEventArgs(true, dev));
                        else
                            CloneDevice(_devicesList.Last(), new MyEventArgs(false, dev));
                    }
                }
            }
        }

        /// <summary>
        /// Appends a disabled copy named after the source plus its zero-based position in the
        /// batch. Example: cloning "Boiler" twice into a list of 10 gives "Boiler_0" with Index 10
        /// and Address 11, then "Boiler_1" with Index 11 and Address 12.
        /// </summary>
        private void CreateDevice(MbusDevice deviceToClone, int positionNewDevice)
        {
            MbusDevice clone = deviceToClone.CopyTo();

            clone.Index = _devicesList.Count;
            clone.Name = deviceToClone.Name + "_" + positionNewDevice;
            clone.Enabled = false;
            // As in CreateDefaultDevice, the address is one more than the new Index. The clone
            // therefore does not keep the source's address.
            clone.Address = _devicesList.Count + 1;
            _devicesList.Add(clone);
        }

        /// <summary>
        /// Adds one meter from a template chosen in frmMbusTemplates, which is built for the
        /// project's internal protocol.
        /// </summary>
        private void b_templateMBUS_Click(object sender, EventArgs e)
        {
            // Refuses when the list already holds MAX_DEVICES meters, since one more would pass
            // the limit.
            if (_devicesList.Count + 1 > MAX_DEVICES)
            {
                MetroMessageBox.Show(this, Properties.Resources.message_mbus_maxDevices, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            frmMbusTemplates frmMbusTemplates;
            switch (_internalProtocol)
            {
                case Internal_Protocol.BACNET:
                    frmMbusTemplates = new frmMbusTemplates(new JalvirixProjectBacnetMbus(Internal_Protocol.BACNET, External_Protocol.MBUS,true), _devicesList, Internal_Protocol.BACNET);
                    break;
                case Internal_Protocol.KNX:
                    frmMbusTemplates = new frmMbusTemplates(new JalvirixProjectKnxMbus(Internal_Protocol.KNX, External_Protocol.MBUS,true), _devicesList, Internal_Protocol.KNX);
                    break;
                case Internal_Protocol.MBS:
                    frmMbusTemplates = new frmMbusTemplates(new JalvirixProjectMbsMbus(Internal_Protocol.MBS, External_Protocol.MBUS,true), _devicesList, Internal_Protocol.MBS);
                    break;
                // Any other internal protocol falls back to the BACnet project.
                default:
                    frmMbusTemplates = new frmMbusTemplates(new JalvirixProjectBacnetMbus(Internal_Protocol.BACNET, External_Protocol.MBUS,true), _devicesList, Internal_Protocol.BACNET);
                    break;
            }
            frmMbusTemplates.ShowDialog();

            // Any result other than OK leaves the list and tree unchanged.
            if (frmMbusTemplates.DialogResult == DialogResult.OK)
            {
                MbusTemplate myTemplate = frmMbusTemplates.InitializedTemplate;

                // Unlike CreateDefaultDevice and CreateDevice, the name, address and enabled state
                // come from the template as they are.
                MbusDevice clone = new MbusDevice(myTemplate.MBUSDevice);
                // The template meter goes at the end of the list, so its Index is the current
                // count.
                clone.Index = _devicesList.Count;

                _devicesList.Add(clone);
                tv_devices.Nodes[0].Nodes.Add(GetDeviceTreeNode(_devicesList[_devicesList.Count - 1]));
                // The template is the sender and the new meter travels in the arguments. A single
                // add has no batch flag to send.
                AddTemplate(myTemplate, new MyEventArgs(clone));
            }
        }

        /// <summary>
        /// New meters start disabled, with primary addressing and with the manufacturer, medium and
        /// version checks disabled. Example: with 3 meters in the list, the new one gets Index 3,
        /// Name "Device 3" and Address 4.
        /// </summary>
        private MbusDevice CreateDefaultDevice()
        {
            MbusDevice dev = new MbusDevice()
            {
                Index = _devicesList.Count,
                Name = "Device " + _devicesList.Count,
                Enabled = false,
                Address = _devicesList.Count + 1,
                Manufacturer = "ABC",
                Medium = 1,
                SoftVersion = 1,
                Identifier = "0",
                IsPrimary = true,
                DisabledMan = true,
                DisabledMedium = true,
                DisabledVersion = true
            };
            // The caller appends the result; nothing here changes the list.
            return dev;
        }

        /// <summary>
        /// Reads a meter from the first line of a semicolon-separated file: field 1 is the
        /// identifier, field 2 the manufacturer, field 3 the medium and field 5 the address. A
        /// missing file, fewer than six fields or a non-numeric number field shows a message and
        /// logs the error. It then returns a meter with Index -1, which callers must treat as
        /// failure.
        /// </summary>
        private MbusDevice ImportDeviceFromFile(string fileName)
        {
            MbusDevice dev = new MbusDevice();
            try
            {
                // An empty file leaves meter[0] out of range. That error, like every other one
                // here, lands in the catch below.
                string[] meter = File.ReadAllLines(fileName);
                // Example first line "x;12345678;ABC;7;y;5": Identifier "12345678", Manufacturer
                // "ABC", Medium 7, Address 5. Fields 0 and 4 are not read.
                string[] data = meter[0].Split(';');
                // Uses the current count as Index, so the caller has to append the meter to keep
                // Index equal to its list position.
                dev.Index = _devicesList.Count;
                dev.Name = "Device " + dev.Index;
                dev.Enabled = false;
                dev.Address = Convert.ToInt32(data[5]);
                dev.Manufacturer = data[2];
                dev.Medium = Convert.ToInt32(data[3]);
                dev.SoftVersion = Convert.ToInt32(4);
                dev.Identifier = data[1];
                dev.IsPrimary = true;
                return dev;
            }
            catch (Exception e)
            {
                // Application.OpenForms[0] is the first form the application opened, used here as
                // the message's owner.
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.mbus_error_invalidMeterFile, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                JalvirixLog.WriteError("Unable to read Meter file. Error: " + e.Message);
                // -1 can never be a list position, so the caller can tell this result apart from a
                // meter that was read.
                dev.Index = -1;
                return dev;
            }
        }


        /// <summary>
        /// Reads registers from every line after the first, each as number;description;units;scale,
        /// all tied to deviceIndex. There is no catch here, so a short line or a non-numeric number
        /// throws to the caller. A file with only one line gives an empty list.
        /// </summary>
        private List<MbusRegister> ImportRegistersFromFile(string fileName, int deviceIndex)
        {
            List<MbusRegister> registerList = new List<MbusRegister>();
            string[] registerLines = File.ReadAllLines(fileName);
            for (int i = 1; i < registerLines.Length; i++)
            {
                MbusRegister reg = new MbusRegister();
                string[] line = registerLines[i].Split(';');
                // Example line "3;Energy;kWh;0.1": regNum 3, description "Energy", units "kWh",
                // and scale kept as the text "0.1".
                reg.regNum = Convert.ToInt32(line[0]);
                reg.description = line[1];
                reg.units = line[2];
                reg.scale = line[3];
                reg.meterIndex = deviceIndex;
                registerList.Add(reg);
            }
            return registerList;
        }
        #endregion

        #region Device TreeNode Methods
        /// <summary>
        /// Nothing on the node points back to its meter. The link is only its position under the
        /// first root.
        /// </summary>
        private TreeNode GetDeviceTreeNode(MbusDevice dev)
        {
            TreeNode node = new TreeNode()
            {
                Name = dev.Name,
                Text = dev.Name,
                Checked = dev.Enabled
            };
            return node;
        }
        #endregion

        #region Treeview devices Events

        /// <summary>
        /// Only tv_devices_AfterCheck reads or writes this. It counts meter check changes that were
        /// not attributed to a click since the root last changed.
        /// </summary>
        private int updateNodeCounter = 0;
        /// <summary>
        /// Handles a meter's check mark. StopUpdate is raised on every change, even while
        /// autoCheckNode is set during a rescan; only the meter update and notification are skipped
        /// then.
        /// </summary>
        private void tv_devices_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // The ModifyDevice handler is captured once and raised from whichever branch runs
            // below.
            EventHandler<MyEventArgs> evArgs = ModifyDevice;
            // Raised before any meter is touched, including for root nodes and during a rescan.
            StopUpdate(null, new MyEventArgs());

            // When TriStateTreeViewNodeClicked reports the node, the meter is updated and sent
            // with true.
            if (tv_devices.TriStateTreeViewNodeClicked(e.Node) && (e.Node.Parent != null) && autoCheckNode == false)
            {
                MbusDevice dev = new MbusDevice(_devicesList[e.Node.Index]);
                // Only a fully Checked node counts as enabled. Indeterminate and Unchecked both
                // turn the meter off.
                dev.Enabled = (tv_devices.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked);
                _devicesList[e.Node.Index] = dev;
                evArgs(dev, new MyEventArgs(true));
            }
            else if ((e.Node.Parent != null) && (autoCheckNode == false))
            {
                // Other changes on a meter are counted. The change that brings the counter to the
                // number of meters is sent with true, and the rest with false. Example:
                // with 4 meters, that is the fourth counted change.
                updateNodeCounter++;
                if (updateNodeCounter == e.Node.Parent.Nodes.Count)
                {
                    MbusDevice dev = new MbusDevice(_devicesList[e.Node.Index]);
                    dev.Enabled = (tv_devices.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked);
                    _devicesList[e.Node.Index] = dev;
                    evArgs(dev, new MyEventArgs(true));
                }
                else
                {
                    MbusDevice dev = new MbusDevice(_devicesList[e.Node.Index]);
                    dev.Enabled = (tv_devices.GetChecked(e.Node) == TriStateTreeView.CheckState.Checked);
                    _devicesList[e.Node.Index] = dev;
                    evArgs(dev, new MyEventArgs(false));
                }
            }
            else if ((e.Node.Parent == null) && (autoCheckNode == false) && (tv_devices.GetChecked(e.Node) != TriStateTreeView.CheckState.Indeterminate))
            {
                // A change on the root node restarts the count, except the root turning
                // indeterminate in the middle of a cascade.
                updateNodeCounter = 0;
            }
        }

        /// <summary>
        /// Deletes every selected meter after confirmation. A root node in the selection cancels
        /// the whole delete, so nothing is removed.
        /// </summary>
        private void b_deleteDevice_Click(object sender, EventArgs e)
        {
            // Closing the message box without choosing counts the same as No.
            DialogResult result = MetroMessageBox.Show(this, Properties.Resources.message_deleteDev, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.No || result == DialogResult.Cancel)
                return;

            // Sorted ascending so meters are removed and reported in tree order.
            tv_devices.SelectedNodes = tv_devices.SelectedNodes.OrderBy(x => x.Index).ToList();
            // The loop works on its own list, so changes to SelectedNodes, including the Clear
            // below, cannot alter it.
            List<TreeNode> selected = new List<TreeNode>(this.tv_devices.SelectedNodes.ToList());

            foreach (var item in selected)
            {
                if (item.Parent == null)
                    return;
            }

            for (int i = 0; i < selected.Count; i++)
            {
                // The node Index is read again on each pass. Removing a node shifts its later
                // siblings down by one, just as RemoveDeviceFromList shifts the list. Example:
                // deleting nodes 2 and 5 removes position 2 first; the second node is then at
                // Index 4, where its meter now sits.
                MbusDevice dev = new MbusDevice(_devicesList[selected[i].Index]);
                // RemoveDeviceFromList removes by the meter's stored Index. Under the invariant
                // this equals the node position read just above.
                RemoveDeviceFromList(dev);

                this.tv_devices.Nodes[0].Nodes.Remove(selected[i]);

                // Each removed meter is reported as it goes. Only the last report of the batch
                // carries true.
                if (i == (selected.Count - 1))
                    RemoveDevice(dev, new MyEventArgs(true));
                else
                    RemoveDevice(dev, new MyEventArgs(false));
            }

            // Clears the selection, then selects the first remaining meter, or hides the editor
            // when none is left.
            tv_devices.SelectedNodes.Clear();

            // With no meters left, the editor is hidden and no panel takes its place.
            if (this.tv_devices.Nodes[0].Nodes.Count == 0)
            {
                p_device.Visible = false;
            }
            else
            {
                // Setting SelectedNode raises AfterSelect, which loads the meter into the editor.
                // The Add keeps the multi-selection list holding that same node.
                tv_devices.SelectedNode = tv_devices.Nodes[0].Nodes[0];
                tv_devices.SelectedNodes.Add(tv_devices.Nodes[0].Nodes[0]);
            }
        }

        /// <summary>
        /// Removes by the meter's stored Index, then lowers every larger Index by one so Index
        /// keeps matching list position. Example: removing Index 2 from five meters turns Index 3
        /// and 4 into 2 and 3.
        /// </summary>
        private void RemoveDeviceFromList(MbusDevice deletedDevice)
        {
            // Entries after the removed one move down one position; the loop below lowers their
            // Index to match.
            _devicesList.RemoveAt(deletedDevice.Index);

            for (int i = 0; i < _devicesList.Count; i++)
            {
                if (_devicesList[i].Index > deletedDevice.Index)
                {
                    MbusDevice dev = new MbusDevice(_devicesList[i]);
                    dev.Index--;
                    _devicesList[i] = dev;
                }
            }
        }
        #endregion

        #region General Methods
        /// <summary>
        /// Saves the editor into the selected meter and notifies the owner without touching the
        /// tree node. Requires a selected meter node.
        /// </summary>
        private void UpdateNoRefresh(object sender, EventArgs e)
        {
            if (tv_devices.SelectedNode == null || tv_devices.SelectedNode.Parent == null) return;
            int selectedID = this.tv_devices.SelectedNode.Index;
            int selectedIndex = _devicesList[selectedID].Index;

            SaveThisDevice(selectedIndex);
            // The node is left as it is, since none of the fields saved through this path appear
            // on it. Name edits go through tb_deviceName_Validated instead.
            ModifyDevice(_devicesList[selectedIndex], new MyEventArgs(true));
        }

        /// <summary>
        /// Only the length is checked: the text must be exactly three characters long. Cancel keeps
        /// focus in the box and blocks Validated, so the save does not run.
        /// </summary>
        private void HexaValidation(object sender, CancelEventArgs e)
        {
            // Skips the check when no meter is selected. There is nothing to save into then.
            if (tv_devices.SelectedNode == null || tv_devices.SelectedNode.Parent == null) return;
            // Wired only to tb_devManufacturer, whose MaxLength is 3. In practice only shorter
            // text fails: "AB" is refused and "ABC" passes.
            if (((MetroFramework.Controls.MetroTextBox)sender).Text.Length != 3)
            {
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_errorHex, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// \d matches any Unicode decimal digit, not just 0 to 9, and $ also matches before a
        /// trailing newline, so "12\n" passes. An empty string fails.
        /// </summary>
        private bool CheckIsNumeric(string text)
        {
            if (Regex.IsMatch(text, @"^\d+$"))
                return true;
            else
                return false;
        }
        #endregion

        /// <summary>
        /// Opens the discovery dialog over the connected gateway and loads its result into the list
        /// and tree.
        /// </summary>
        private void b_scanDevices_Click(object sender, EventArgs e)
        {
            if (_mComm == null)
            {
                JalvirixLog.WriteError(Properties.Resources.error_mCommNull);
                MetroMessageBox.Show(this, Properties.Resources.state_notConnected, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The dialog gets the gateway link, both limits and the project. Its results are read
            // inside the using block, before it is disposed.
            using (frmDiscoverMbus frmDiscoverMbus = new frmDiscoverMbus(_mComm, maxMeters, maxRegisters, 0, 0, _myProject))
            {
                frmDiscoverMbus.ShowDialog();

                if (frmDiscoverMbus.DialogResult == DialogResult.OK)
                {
                    List<MbusRegister> registerList;
                    // The InitializeDevices handler is captured once for whichever mode runs.
                    EventHandler<MyEventArgs> upDeviceTree = InitializeDevices;
                    // A null result leaves the list and tree as they were.
                    if (frmDiscoverMbus._mbusDevices != null)
                    {
                        // Modes 0 and 1 replace the list with the discovered meters and differ
                        // only in the flag sent to the owner. Mode 2 appends them and passes the
                        // position of the first new meter. Any other mode leaves the list
                        // unchanged, but the tree is still rebuilt.
                        switch (frmDiscoverMbus.exportMode)
                        {
                            case 0:
                                // The field now refers to the dialog's own list object, and the
                                // loop below writes its new entries into that same list.
                                _devicesList = frmDiscoverMbus._mbusDevices;
                                registerList = frmDiscoverMbus._savedRegisters;
                                // Renumbers from zero so each Index equals the meter's new list
                                // position. Example: the third meter found gets Index 2.
                                for (int j = 0; j < _devicesList.Count; j++)
                                {
                                    MbusDevice dev = new MbusDevice(_devicesList[j]);
                                    dev.Index = j;
                                    _devicesList[j] = dev;
                                }

                                // Passes the rebuilt list, the registers read during the scan and
                                // 0 as the start position, since the whole list is new.
                                upDeviceTree(_devicesList, new MyEventArgs(true, registerList, 0));
                                break;
                            case 1:
                                _devicesList = frmDiscoverMbus._mbusDevices;
                                registerList = frmDiscoverMbus._savedRegisters;
                                for (int j = 0; j < _devicesList.Count; j++)
                                {
                                    MbusDevice dev = new MbusDevice(_devicesList[j]);
                                    dev.Index = j;
                                    _devicesList[j] = dev;
                                }
                                upDeviceTree(_devicesList, new MyEventArgs(false, registerList, 0));
                                break;
                            case 2:
                                // Example: 7 existing meters and 3 found gives firstNewIndex 7 and
                                // Indexes 7 to 9.
                                int firstNewIndex = _devicesList.Count;
                                registerList = frmDiscoverMbus._savedRegisters;
                                // Existing meters keep their positions, so renumbering the whole
                                // list leaves their Index values unchanged.
                                _devicesList.AddRange(frmDiscoverMbus._mbusDevices);
                                for (int j = 0; j < _devicesList.Count; j++)
                                {
                                    MbusDevice dev = new MbusDevice(_devicesList[j]);
                                    dev.Index = j;
                                    _devicesList[j] = dev;
                                }
                                upDeviceTree(_devicesList, new MyEventArgs(false, registerList, firstNewIndex));
                                break;
                        }

                        // Set while the tree is rebuilt, so SetChecked does not update or notify
                        // each meter through tv_devices_AfterCheck.
                        autoCheckNode = true;
                        // The meter nodes are rebuilt from the list, which keeps the tree in step
                        // for all three modes.
                        tv_devices.Nodes[0].Nodes.Clear();
                        foreach (var dev in _devicesList)
                        {
                            TreeNode devTree = GetDeviceTreeNode(dev);
                            tv_devices.Nodes[0].Nodes.Add(devTree);
                            if (devTree.Checked)
                                tv_devices.SetChecked(devTree, TriStateTreeView.CheckState.Checked);
                            else
                                tv_devices.SetChecked(devTree, TriStateTreeView.CheckState.Unchecked);
                        }
                        autoCheckNode = false;
                        // Selecting the first meter raises AfterSelect, which loads it into the
                        // editor.
                        if (tv_devices.Nodes[0].Nodes.Count > 0)
                            tv_devices.SelectedNode = tv_devices.Nodes[0].Nodes[0];
                    }
                }
            }
        }

        /// <summary>
        /// Paints the selected node as highlighted when focus leaves the tree, so the selection
        /// stays visible. tv_devices_AfterSelect restores the colors later.
        /// </summary>
        private void tv_devices_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // With no selected node this throws NullReferenceException, which the catch logs.
                // Focus still leaves the tree.
                this.tv_devices.SelectedNode.BackColor = SystemColors.Highlight;
                this.tv_devices.SelectedNode.ForeColor = Color.White;
                previousSelectedNode = this.tv_devices.SelectedNode;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
            }
        }

        /// <summary>
        /// Also raised when LoadDeviceInformation sets the box. In primary mode this can enable the
        /// field for a moment, and the EnableRedirectionControls call that ends the load disables
        /// it again. The value is saved later, on Validated, through UpdateNoRefresh.
        /// </summary>
        private void cb_disableMan_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_disableMan.Checked)
                tb_devManufacturer.Enabled = false;
            else
                tb_devManufacturer.Enabled = true;
        }

        /// <summary>
        /// Only toggles nb_devVersion. Saving happens on the box's Validated through
        /// UpdateNoRefresh.
        /// </summary>
        private void cb_disableVersion_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_disableVersion.Checked)
                nb_devVersion.Enabled = false;
            else
                nb_devVersion.Enabled = true;
        }

        /// <summary>
        /// Only toggles nb_devMedia. Saving happens on the box's Validated through UpdateNoRefresh.
        /// </summary>
        private void cb_disableMedium_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_disableMedium.Checked)
                nb_devMedia.Enabled = false;
            else
                nb_devMedia.Enabled = true;
        }

        /// <summary>
        /// A click on empty form space asks the form to take focus, so the control being edited can
        /// lose focus and run its validation handlers.
        /// </summary>
        private void frmExternalMBUS_MouseClick(object sender, MouseEventArgs e)
        {
            this.Focus();
        }

        /// <summary>
        /// Only shows or hides p_advanced. The settings inside keep their values while hidden.
        /// </summary>
        private void cb_advancedConfig_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_advancedConfig.Checked)
                p_advanced.Visible = true;
            else
                p_advanced.Visible = false;
        }

        /// <summary>
        /// The form's button is passed on as sender. Any timeout editing happens in the handler.
        /// </summary>
        private void b_advParams_Click(object sender, EventArgs e)
        {
            ManageTimeouts(sender, e);
        }

        /// <summary>
        /// Public so the owner can read them. The designer starts both checked, and their Validated
        /// raises UpdateInfo.
        /// </summary>
        public MetroFramework.Controls.MetroCheckBox cb_contPolling;
        public MetroFramework.Controls.MetroCheckBox cb_readOnStart;
        /// <summary>
        /// p_resetSubcode is shown only while cb_resetOnStart is checked. The designer starts it
        /// checked, so the subcode option is visible at first.
        /// </summary>
        private void cb_resetOnStart_CheckedChanged(object sender, EventArgs e)
        {
            if (cb_resetOnStart.Checked)
                p_resetSubcode.Visible = true;
            else
                p_resetSubcode.Visible = false;
        }
        public MetroFramework.Controls.MetroCheckBox cb_resetOnStart;
        MetroFramework.Controls.MetroLabel metroLabel3;
        MetroFramework.Controls.MetroButton b_templateMBUS;
        /// <summary>
        /// OnlyHexInString decides validity. Cancel keeps focus in the box and blocks Validated, so
        /// UpdateNoRefresh does not save rejected text.
        /// </summary>
        private void ValidateIdentifier(object sender, CancelEventArgs e)
        {
            if (tv_devices.SelectedNode == null || tv_devices.SelectedNode.Parent == null) return;
            // The length argument 8 matches tb_devIdentifier's MaxLength of 8.
            if (!TypeUtils.OnlyHexInString(((Control)sender).Text, 8))
            {
                e.Cancel = true;
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.error_message_validateIdentifier, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #region Windows Form Designer generated code
        protected internal Panel p_devDeleteMultiple;
        private MetroFramework.Controls.MetroButton b_deviceDeleteMultiple;
        private MetroFramework.Controls.MetroLabel label31;
        private MetroFramework.Controls.MetroLabel metroLabel4;
        private MetroFramework.Controls.MetroButton b_devExportTemplate;
        private MetroFramework.Controls.MetroButton b_deviceDelete;
        private MetroFramework.Controls.MetroLabel metroLabel2;
        protected internal Panel panel4;
        private MetroFramework.Controls.MetroButton b_devClone;
        private MetroFramework.Controls.MetroLabel metroLabel5;
        protected internal Panel panel5;
        public Panel panel7;
        public MetroFramework.Controls.MetroLabel metroLabel6;
        private MetroFramework.Controls.MetroLabel label27;
        private MetroFramework.Controls.MetroLabel label6;
        private MetroFramework.Controls.MetroLabel label7;
        private MetroFramework.Controls.MetroLabel label8;
        private MetroFramework.Controls.MetroLabel label9;
        private MetroFramework.Controls.MetroLabel label10;
        /// <summary>
        /// Its five root nodes are loaded from resources in InitializeComponent. The methods in
        /// this form add and remove meters only under the first one.
        /// </summary>
        public TriStateTreeView tv_devices;
        protected internal Panel panel2;
        private MetroFramework.Controls.MetroLabel label11;
        private MetroFramework.Controls.MetroButton b_scanDevices;
        private CustomPanel p_device;
        private MetroFramework.Controls.MetroLabel label15;
        private MetroFramework.Controls.MetroLabel label16;
        private MetroFramework.Controls.MetroLabel label21;
        private MetroFramework.Controls.MetroLabel label18;
        private MetroFramework.Controls.MetroLabel label17;
        private NumericBoxEx nb_deviceAddress;
        private MetroFramework.Controls.MetroLabel label20;
        /// <summary>
        /// Public. It holds six entries from resources and raises UpdateInfo on Leave rather than
        /// on Validated.
        /// </summary>
        public ComboBoxEx cb_baudrate;
        protected internal Panel panel3;
        private MetroFramework.Controls.MetroLabel label22;
        private MetroFramework.Controls.MetroLabel label24;
        protected internal MetroFramework.Components.MetroToolTip tt_mbus;
        private MetroFramework.Controls.MetroButton b_addDevice;
        private MetroFramework.Controls.MetroTextBox tb_deviceName;
        private MetroFramework.Controls.MetroRadioButton rb_devSecondary;
        private MetroFramework.Controls.MetroRadioButton rb_devPrimary;
        private MetroFramework.Controls.MetroTextBox tb_devManufacturer;
        private MetroFramework.Controls.MetroCheckBox cb_disableMedium;
        private MetroFramework.Controls.MetroCheckBox cb_disableVersion;
        private MetroFramework.Controls.MetroCheckBox cb_disableMan;
        public Panel p_advanced;
        private MetroFramework.Controls.MetroCheckBox cb_advancedConfig;
        private MetroFramework.Controls.MetroButton b_advParams;
        private MetroFramework.Controls.MetroLabel label26;
        private MetroFramework.Controls.MetroLabel label19;
        private MetroFramework.Controls.MetroLabel label2;
        /// <summary>
        /// Public. The designer starts it checked, and its Validated raises UpdateInfo.
        /// </summary>
        public MetroFramework.Controls.MetroCheckBox cb_resetSubcode;
        private MetroFramework.Controls.MetroLabel metroLabel1;
        public Panel p_resetSubcode;
        private MetroFramework.Controls.MetroTextBox tb_devIdentifier;
        /// <summary>
        /// Holds components created by the designer and is released in Dispose.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Public. It holds the general bus settings and the add and template buttons, and is shown
        /// when a root node is selected.
        /// </summary>
        public CustomPanel p_addDevice;

        /// <summary>
        /// Releases the designer's components only when disposing is true, then lets the base Form
        /// release everything else.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All event wiring lives here. For example, tb_devIdentifier checks through
        /// ValidateIdentifier and then saves through UpdateNoRefresh, the name box saves through
        /// tb_deviceName_Validated, and both delete buttons share b_deleteDevice_Click. Sizes,
        /// texts and positions come from the resource file through ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmExternalMbus));
            this.label6 = new MetroFramework.Controls.MetroLabel();
            this.label7 = new MetroFramework.Controls.MetroLabel();
            this.label8 = new MetroFramework.Controls.MetroLabel();
            this.label9 = new MetroFramework.Controls.MetroLabel();
            this.label10 = new MetroFramework.Controls.MetroLabel();
            this.panel2 = new Panel();
            this.label11 = new MetroFramework.Controls.MetroLabel();
            this.label20 = new MetroFramework.Controls.MetroLabel();
            this.panel3 = new Panel();
            this.label22 = new MetroFramework.Controls.MetroLabel();
            this.cb_contPolling = new MetroFramework.Controls.MetroCheckBox();
            this.cb_readOnStart = new MetroFramework.Controls.MetroCheckBox();
            this.cb_resetOnStart = new MetroFramework.Controls.MetroCheckBox();
            this.b_addDevice = new MetroFramework.Controls.MetroButton();
            this.b_scanDevices = new MetroFramework.Controls.MetroButton();
            this.label24 = new MetroFramework.Controls.MetroLabel();
            this.tt_mbus = new MetroFramework.Components.MetroToolTip();
            this.p_advanced = new Panel();
            this.p_resetSubcode = new Panel();
            this.cb_resetSubcode = new MetroFramework.Controls.MetroCheckBox();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.label2 = new MetroFramework.Controls.MetroLabel();
            this.b_advParams = new MetroFramework.Controls.MetroButton();
            this.nb_pollPeriod = new NumericBoxEx();
            this.cb_advancedConfig = new MetroFramework.Controls.MetroCheckBox();
            this.nb_devToAdd = new NumericBoxEx();
            this.cb_baudrate = new ComboBoxEx();
            this.p_device = new CustomPanel();
            this.b_devClone = new MetroFramework.Controls.MetroButton();
            this.metroLabel5 = new MetroFramework.Controls.MetroLabel();
            this.panel4 = new Panel();
            this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
            this.b_deviceDelete = new MetroFramework.Controls.MetroButton();
            this.b_devExportTemplate = new MetroFramework.Controls.MetroButton();
            this.metroLabel4 = new MetroFramework.Controls.MetroLabel();
            this.tb_devIdentifier = new MetroFramework.Controls.MetroTextBox();
            this.nb_devMedia = new NumericBoxEx();
            this.nb_devVersion = new NumericBoxEx();
            this.cb_disableMedium = new MetroFramework.Controls.MetroCheckBox();
            this.cb_disableVersion = new MetroFramework.Controls.MetroCheckBox();
            this.cb_disableMan = new MetroFramework.Controls.MetroCheckBox();
            this.label26 = new MetroFramework.Controls.MetroLabel();
            this.label19 = new MetroFramework.Controls.MetroLabel();
            this.tb_devManufacturer = new MetroFramework.Controls.MetroTextBox();
            this.nb_deviceAddress = new NumericBoxEx();
            this.label18 = new MetroFramework.Controls.MetroLabel();
            this.label21 = new MetroFramework.Controls.MetroLabel();
            this.rb_devSecondary = new MetroFramework.Controls.MetroRadioButton();
            this.label17 = new MetroFramework.Controls.MetroLabel();
            this.rb_devPrimary = new MetroFramework.Controls.MetroRadioButton();
            this.label16 = new MetroFramework.Controls.MetroLabel();
            this.label15 = new MetroFramework.Controls.MetroLabel();
            this.tb_deviceName = new MetroFramework.Controls.MetroTextBox();
            this.metroLabel3 = new MetroFramework.Controls.MetroLabel();
            this.b_templateMBUS = new MetroFramework.Controls.MetroButton();
            this.tv_devices = new TriStateTreeView();
            this.p_addDevice = new CustomPanel();
            this.p_devDeleteMultiple = new Panel();
            this.b_deviceDeleteMultiple = new MetroFramework.Controls.MetroButton();
            this.label31 = new MetroFramework.Controls.MetroLabel();
            this.panel5 = new Panel();
            this.panel7 = new Panel();
            this.metroLabel6 = new MetroFramework.Controls.MetroLabel();
            this.label27 = new MetroFramework.Controls.MetroLabel();
            this.p_advanced.SuspendLayout();
            this.p_resetSubcode.SuspendLayout();
            ((ISupportInitialize)(this.nb_pollPeriod)).BeginInit();
            ((ISupportInitialize)(this.nb_devToAdd)).BeginInit();
            this.p_device.SuspendLayout();
            ((ISupportInitialize)(this.nb_devMedia)).BeginInit();
            ((ISupportInitialize)(this.nb_devVersion)).BeginInit();
            ((ISupportInitialize)(this.nb_deviceAddress)).BeginInit();
            this.p_addDevice.SuspendLayout();
            this.p_devDeleteMultiple.SuspendLayout();
            this.panel5.SuspendLayout();
            this.SuspendLayout();
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = Color.Black;
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = Color.Black;
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = Color.Black;
            this.label8.Name = "label8";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = Color.Black;
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = Color.Black;
            this.label10.Name = "label10";
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.LightGray;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.FontSize = MetroLabelSize.Tall;
            this.label11.ForeColor = Color.DimGray;
            this.label11.Name = "label11";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.ForeColor = Color.Black;
            this.label20.Name = "label20";
            // 
            // panel3
            // 
            this.panel3.BackColor = Color.LightGray;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.FontSize = MetroLabelSize.Tall;
            this.label22.ForeColor = Color.DimGray;
            this.label22.Name = "label22";
            // 
            // cb_contPolling
            // 
            resources.ApplyResources(this.cb_contPolling, "cb_contPolling");
            this.cb_contPolling.Checked = true;
            this.cb_contPolling.CheckState = CheckState.Checked;
            this.cb_contPolling.Name = "cb_contPolling";
            this.cb_contPolling.Style = MetroColorStyle.Teal;
            this.cb_contPolling.UseSelectable = true;
            this.cb_contPolling.Validated += new EventHandler(this.control_Leave);
            // 
            // cb_readOnStart
            // 
            resources.ApplyResources(this.cb_readOnStart, "cb_readOnStart");
            this.cb_readOnStart.Checked = true;
            this.cb_readOnStart.CheckState = CheckState.Checked;
            this.cb_readOnStart.Name = "cb_readOnStart";
            this.cb_readOnStart.Style = MetroColorStyle.Teal;
            this.cb_readOnStart.UseSelectable = true;
            this.cb_readOnStart.Validated += new EventHandler(this.control_Leave);
            // 
            // cb_resetOnStart
            // 
            resources.ApplyResources(this.cb_resetOnStart, "cb_resetOnStart");
            this.cb_resetOnStart.Checked = true;
            this.cb_resetOnStart.CheckState = CheckState.Checked;
            this.cb_resetOnStart.Name = "cb_resetOnStart";
            this.cb_resetOnStart.Style = MetroColorStyle.Teal;
            this.cb_resetOnStart.UseSelectable = true;
            this.cb_resetOnStart.CheckedChanged += new EventHandler(this.cb_resetOnStart_CheckedChanged);
            this.cb_resetOnStart.Validated += new EventHandler(this.control_Leave);
            // 
            // b_addDevice
            // 
            this.b_addDevice.BackColor = Color.FromArgb(224, 236, 224);
            this.b_addDevice.ForeColor = Color.DimGray;
            resources.ApplyResources(this.b_addDevice, "b_addDevice");
            this.b_addDevice.Name = "b_addDevice";
            this.b_addDevice.UseSelectable = true;
            this.b_addDevice.Click += new EventHandler(this.b_addDevice_Click);
            // 
            // b_scanDevices
            // 
            this.b_scanDevices.BackColor = Color.FromArgb(224, 236, 224);
            this.b_scanDevices.ForeColor = Color.DimGray;
            resources.ApplyResources(this.b_scanDevices, "b_scanDevices");
            this.b_scanDevices.Name = "b_scanDevices";
            this.b_scanDevices.UseSelectable = true;
            this.b_scanDevices.Click += new EventHandler(this.b_scanDevices_Click);
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.ForeColor = Color.Black;
            this.label24.Name = "label24";
            // 
            // tt_mbus
            // 
            this.tt_mbus.StyleManager = null;
            // 
            // p_advanced
            // 
            this.p_advanced.Controls.Add(this.p_resetSubcode);
            this.p_advanced.Controls.Add(this.label2);
            this.p_advanced.Controls.Add(this.cb_resetOnStart);
            this.p_advanced.Controls.Add(this.b_advParams);
            this.p_advanced.Controls.Add(this.label10);
            this.p_advanced.Controls.Add(this.panel3);
            this.p_advanced.Controls.Add(this.label22);
            this.p_advanced.Controls.Add(this.label6);
            this.p_advanced.Controls.Add(this.nb_pollPeriod);
            this.p_advanced.Controls.Add(this.label7);
            resources.ApplyResources(this.p_advanced, "p_advanced");
            this.p_advanced.Name = "p_advanced";
            // 
            // p_resetSubcode
            // 
            this.p_resetSubcode.Controls.Add(this.cb_resetSubcode);
            this.p_resetSubcode.Controls.Add(this.metroLabel1);
            resources.ApplyResources(this.p_resetSubcode, "p_resetSubcode");
            this.p_resetSubcode.Name = "p_resetSubcode";
            // 
            // cb_resetSubcode
            // 
            resources.ApplyResources(this.cb_resetSubcode, "cb_resetSubcode");
            this.cb_resetSubcode.Checked = true;
            this.cb_resetSubcode.CheckState = CheckState.Checked;
            this.cb_resetSubcode.Name = "cb_resetSubcode";
            this.cb_resetSubcode.Style = MetroColorStyle.Teal;
            this.cb_resetSubcode.UseSelectable = true;
            this.cb_resetSubcode.Validated += new EventHandler(this.control_Leave);
            // 
            // metroLabel1
            // 
            resources.ApplyResources(this.metroLabel1, "metroLabel1");
            this.metroLabel1.ForeColor = Color.Black;
            this.metroLabel1.Name = "metroLabel1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = Color.Black;
            this.label2.Name = "label2";
            // 
            // b_advParams
            // 
            this.b_advParams.BackColor = Color.FromArgb(224, 236, 224);
            this.b_advParams.ForeColor = Color.DimGray;
            resources.ApplyResources(this.b_advParams, "b_advParams");
            this.b_advParams.Name = "b_advParams";
            this.b_advParams.UseSelectable = true;
            this.b_advParams.Click += new EventHandler(this.b_advParams_Click);
            // 
            // nb_pollPeriod
            // 
            resources.ApplyResources(this.nb_pollPeriod, "nb_pollPeriod");
            this.nb_pollPeriod.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nb_pollPeriod.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_pollPeriod.Name = "nb_pollPeriod";
            this.nb_pollPeriod.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.nb_pollPeriod.Validated += new EventHandler(this.control_Leave);
            // 
            // cb_advancedConfig
            // 
            resources.ApplyResources(this.cb_advancedConfig, "cb_advancedConfig");
            this.cb_advancedConfig.Name = "cb_advancedConfig";
            this.cb_advancedConfig.Style = MetroColorStyle.Teal;
            this.cb_advancedConfig.UseSelectable = true;
            this.cb_advancedConfig.CheckedChanged += new EventHandler(this.cb_advancedConfig_CheckedChanged);
            // 
            // nb_devToAdd
            // 
            resources.ApplyResources(this.nb_devToAdd, "nb_devToAdd");
            this.nb_devToAdd.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nb_devToAdd.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nb_devToAdd.Name = "nb_devToAdd";
            this.nb_devToAdd.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // cb_baudrate
            // 
            this.cb_baudrate.DrawMode = DrawMode.OwnerDrawFixed;
            this.cb_baudrate.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_baudrate, "cb_baudrate");
            this.cb_baudrate.FormattingEnabled = true;
            this.cb_baudrate.Items.AddRange(new object[] {
            resources.GetString("cb_baudrate.Items"),
            resources.GetString("cb_baudrate.Items1"),
            resources.GetString("cb_baudrate.Items2"),
            resources.GetString("cb_baudrate.Items3"),
            resources.GetString("cb_baudrate.Items4"),
            resources.GetString("cb_baudrate.Items5")});
            this.cb_baudrate.Name = "cb_baudrate";
            this.cb_baudrate.Leave += new EventHandler(this.control_Leave);
            // 
            // p_device
            // 
            this.p_device.BorderColor = Color.Transparent;
            this.p_device.Controls.Add(this.b_devClone);
            this.p_device.Controls.Add(this.metroLabel5);
            this.p_device.Controls.Add(this.panel4);
            this.p_device.Controls.Add(this.metroLabel2);
            this.p_device.Controls.Add(this.b_deviceDelete);
            this.p_device.Controls.Add(this.b_devExportTemplate);
            this.p_device.Controls.Add(this.metroLabel4);
            this.p_device.Controls.Add(this.tb_devIdentifier);
            this.p_device.Controls.Add(this.nb_devMedia);
            this.p_device.Controls.Add(this.nb_devVersion);
            this.p_device.Controls.Add(this.cb_disableMedium);
            this.p_device.Controls.Add(this.cb_disableVersion);
            this.p_device.Controls.Add(this.cb_disableMan);
            this.p_device.Controls.Add(this.label26);
            this.p_device.Controls.Add(this.label19);
            this.p_device.Controls.Add(this.tb_devManufacturer);
            this.p_device.Controls.Add(this.nb_deviceAddress);
            this.p_device.Controls.Add(this.label18);
            this.p_device.Controls.Add(this.label21);
            this.p_device.Controls.Add(this.rb_devSecondary);
            this.p_device.Controls.Add(this.label17);
            this.p_device.Controls.Add(this.rb_devPrimary);
            this.p_device.Controls.Add(this.label16);
            this.p_device.Controls.Add(this.label15);
            this.p_device.Controls.Add(this.tb_deviceName);
            resources.ApplyResources(this.p_device, "p_device");
            this.p_device.Name = "p_device";
            // 
            // b_devClone
            // 
            this.b_devClone.BackColor = Color.FromArgb(224, 236, 224);
            this.b_devClone.ForeColor = Color.DimGray;
            resources.ApplyResources(this.b_devClone, "b_devClone");
            this.b_devClone.Name = "b_devClone";
            this.b_devClone.UseSelectable = true;
            this.b_devClone.Click += new EventHandler(this.b_devClone_Click);
            // 
            // metroLabel5
            // 
            resources.ApplyResources(this.metroLabel5, "metroLabel5");
            this.metroLabel5.ForeColor = Color.Black;
            this.metroLabel5.Name = "metroLabel5";
            // 
            // panel4
            // 
            this.panel4.BackColor = Color.LightGray;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // metroLabel2
            // 
            resources.ApplyResources(this.metroLabel2, "metroLabel2");
            this.metroLabel2.ForeColor = Color.Black;
            this.metroLabel2.Name = "metroLabel2";
            // 
            // b_deviceDelete
            // 
            this.b_deviceDelete.BackColor = Color.FromArgb(224, 236, 224);
            this.b_deviceDelete.ForeColor = Color.DimGray;
            resources.ApplyResources(this.b_deviceDelete, "b_deviceDelete");
            this.b_deviceDelete.Name = "b_deviceDelete";
            this.b_deviceDelete.UseSelectable = true;
            this.b_deviceDelete.Click += new EventHandler(this.b_deleteDevice_Click);
            // 
            // b_devExportTemplate
            // 
            this.b_devExportTemplate.BackColor = Color.FromArgb(224, 236, 224);
            this.b_devExportTemplate.ForeColor = Color.DimGray;
            resources.ApplyResources(this.b_devExportTemplate, "b_devExportTemplate");
            this.b_devExportTemplate.Name = "b_devExportTemplate";
            this.b_devExportTemplate.UseSelectable = true;
            this.b_devExportTemplate.Click += new EventHandler(this.b_devExportTemplate_Click);
            // 
            // metroLabel4
            // 
            resources.ApplyResources(this.metroLabel4, "metroLabel4");
            this.metroLabel4.ForeColor = Color.Black;
            this.metroLabel4.Name = "metroLabel4";
            // 
            // tb_devIdentifier
            // 
            this.tb_devIdentifier.CustomButton.Image = ((Image)(resources.GetObject("resource.Image")));
            this.tb_devIdentifier.CustomButton.ImeMode = ((ImeMode)(resources.GetObject("resource.ImeMode")));
            this.tb_devIdentifier.CustomButton.Location = ((Point)(resources.GetObject("resource.Location")));
            this.tb_devIdentifier.CustomButton.Name = "";
            this.tb_devIdentifier.CustomButton.Size = ((Size)(resources.GetObject("resource.Size")));
            this.tb_devIdentifier.CustomButton.Style = MetroColorStyle.Blue;
            this.tb_devIdentifier.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.tb_devIdentifier.CustomButton.UseSelectable = true;
            this.tb_devIdentifier.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.tb_devIdentifier.ForeColor = Color.DimGray;
            this.tb_devIdentifier.Lines = new string[0];
            resources.ApplyResources(this.tb_devIdentifier, "tb_devIdentifier");
            this.tb_devIdentifier.MaxLength = 8;
            this.tb_devIdentifier.Name = "tb_devIdentifier";
            this.tb_devIdentifier.PasswordChar = '\0';
            this.tb_devIdentifier.ScrollBars = ScrollBars.None;
            this.tb_devIdentifier.SelectedText = "";
            this.tb_devIdentifier.SelectionLength = 0;
            this.tb_devIdentifier.SelectionStart = 0;
            this.tb_devIdentifier.ShortcutsEnabled = true;
            this.tb_devIdentifier.Style = MetroColorStyle.Teal;
            this.tb_devIdentifier.UseSelectable = true;
            this.tb_devIdentifier.WaterMarkColor = Color.FromArgb(109, 109, 109);
            this.tb_devIdentifier.WaterMarkFont = new Font("Segoe UI", 12F, FontStyle.Italic, GraphicsUnit.Pixel);
            this.tb_devIdentifier.Validating += new CancelEventHandler(this.ValidateIdentifier);
            this.tb_devIdentifier.Validated += new EventHandler(this.UpdateNoRefresh);
            // 
            // nb_devMedia
            // 
            resources.ApplyResources(this.nb_devMedia, "nb_devMedia");
            this.nb_devMedia.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nb_devMedia.Name = "nb_devMedia";
            this.nb_devMedia.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.nb_devMedia.Validated += new EventHandler(this.UpdateNoRefresh);
            // 
            // nb_devVersion
            // 
            resources.ApplyResources(this.nb_devVersion, "nb_devVersion");
            this.nb_devVersion.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nb_devVersion.Name = "nb_devVersion";
            this.nb_devVersion.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.nb_devVersion.Validated += new EventHandler(this.UpdateNoRefresh);
            // 
            // cb_disableMedium
            // 
            resources.ApplyResources(this.cb_disableMedium, "cb_disableMedium");
            this.cb_disableMedium.Name = "cb_disableMedium";
            this.cb_disableMedium.Style = MetroColorStyle.Teal;
            this.cb_disableMedium.UseSelectable = true;
            this.cb_disableMedium.CheckedChanged += new EventHandler(this.cb_disableMedium_CheckedChanged);
            this.cb_disableMedium.Validated += new EventHandler(this.UpdateNoRefresh);
            // 
            // cb_disableVersion
            // 
            resources.ApplyResources(this.cb_disableVersion, "cb_disableVersion");
            this.cb_disableVersion.Name = "cb_disableVersion";
            this.cb_disableVersion.Style = MetroColorStyle.Teal;
            this.cb_disableVersion.UseSelectable = true;
            this.cb_disableVersion.CheckedChanged += new EventHandler(this.cb_disableVersion_CheckedChanged);
            this.cb_disableVersion.Validated += new EventHandler(this.UpdateNoRefresh);
            // 
            // cb_disableMan
            // 
            resources.ApplyResources(this.cb_disableMan, "cb_disableMan");
            this.cb_disableMan.Name = "cb_disableMan";
            this.cb_disableMan.Style = MetroColorStyle.Teal;
            this.cb_disableMan.UseSelectable = true;
            this.cb_disableMan.CheckedChanged += new EventHandler(this.cb_disableMan_CheckedChanged);
            this.cb_disableMan.Validated += new EventHandler(this.UpdateNoRefresh);
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.ForeColor = Color.Black;
            this.label26.Name = "label26";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.ForeColor = Color.Black;
            this.label19.Name = "label19";
            // 
            // tb_devManufacturer
            // 
            this.tb_devManufacturer.CustomButton.Image = ((Image)(resources.GetObject("resource.Image1")));
            this.tb_devManufacturer.CustomButton.ImeMode = ((ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.tb_devManufacturer.CustomButton.Location = ((Point)(resources.GetObject("resource.Location1")));
            this.tb_devManufacturer.CustomButton.Name = "";
            this.tb_devManufacturer.CustomButton.Size = ((Size)(resources.GetObject("resource.Size1")));
            this.tb_devManufacturer.CustomButton.Style = MetroColorStyle.Blue;
            this.tb_devManufacturer.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.tb_devManufacturer.CustomButton.UseSelectable = true;
            this.tb_devManufacturer.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            this.tb_devManufacturer.ForeColor = Color.DimGray;
            this.tb_devManufacturer.Lines = new string[0];
            resources.ApplyResources(this.tb_devManufacturer, "tb_devManufacturer");
            this.tb_devManufacturer.MaxLength = 3;
            this.tb_devManufacturer.Name = "tb_devManufacturer";
            this.tb_devManufacturer.PasswordChar = '\0';
            this.tb_devManufacturer.ScrollBars = ScrollBars.None;
            this.tb_devManufacturer.SelectedText = "";
            this.tb_devManufacturer.SelectionLength = 0;
            this.tb_devManufacturer.SelectionStart = 0;
            this.tb_devManufacturer.ShortcutsEnabled = true;
            this.tb_devManufacturer.Style = MetroColorStyle.Teal;
            this.tb_devManufacturer.UseSelectable = true;
            this.tb_devManufacturer.WaterMarkColor = Color.FromArgb(109, 109, 109);
            this.tb_devManufacturer.WaterMarkFont = new Font("Segoe UI", 12F, FontStyle.Italic, GraphicsUnit.Pixel);
            this.tb_devManufacturer.Validating += new CancelEventHandler(this.HexaValidation);
            this.tb_devManufacturer.Validated += new EventHandler(this.UpdateNoRefresh);
            // 
            // nb_deviceAddress
            // 
            resources.ApplyResources(this.nb_deviceAddress, "nb_deviceAddress");
            this.nb_deviceAddress.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nb_deviceAddress.Name = "nb_deviceAddress";
            this.nb_deviceAddress.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.nb_deviceAddress.Validated += new EventHandler(this.UpdateNoRefresh);
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.ForeColor = Color.Black;
            this.label18.Name = "label18";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.ForeColor = Color.Black;
            this.label21.Name = "label21";
            // 
            // rb_devSecondary
            // 
            resources.ApplyResources(this.rb_devSecondary, "rb_devSecondary");
            this.rb_devSecondary.ForeColor = Color.Black;
            this.rb_devSecondary.Name = "rb_devSecondary";
            this.rb_devSecondary.UseSelectable = true;
            this.rb_devSecondary.CheckedChanged += new EventHandler(this.rb_devPrimary_CheckedChanged);
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.ForeColor = Color.Black;
            this.label17.Name = "label17";
            // 
            // rb_devPrimary
            // 
            resources.ApplyResources(this.rb_devPrimary, "rb_devPrimary");
            this.rb_devPrimary.ForeColor = Color.Black;
            this.rb_devPrimary.Name = "rb_devPrimary";
            this.rb_devPrimary.UseSelectable = true;
            this.rb_devPrimary.CheckedChanged += new EventHandler(this.rb_devPrimary_CheckedChanged);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.ForeColor = Color.Black;
            this.label16.Name = "label16";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.ForeColor = Color.Black;
            this.label15.Name = "label15";
            // 
            // tb_deviceName
            // 
            this.tb_deviceName.CustomButton.Image = ((Image)(resources.GetObject("resource.Image2")));
            this.tb_deviceName.CustomButton.ImeMode = ((ImeMode)(resources.GetObject("resource.ImeMode2")));
            this.tb_deviceName.CustomButton.Location = ((Point)(resources.GetObject("resource.Location2")));
            this.tb_deviceName.CustomButton.Name = "";
            this.tb_deviceName.CustomButton.Size = ((Size)(resources.GetObject("resource.Size2")));
            this.tb_deviceName.CustomButton.Style = MetroColorStyle.Blue;
            this.tb_deviceName.CustomButton.TabIndex = ((int)(resources.GetObject("resource.TabIndex2")));
            this.tb_deviceName.CustomButton.Visible = ((bool)(resources.GetObject("resource.Visible2")));
            this.tb_deviceName.ForeColor = Color.DimGray;
            this.tb_deviceName.Lines = new string[0];
            resources.ApplyResources(this.tb_deviceName, "tb_deviceName");
            this.tb_deviceName.MaxLength = 32767;
            this.tb_deviceName.Name = "tb_deviceName";
            this.tb_deviceName.PasswordChar = '\0';
            this.tb_deviceName.ScrollBars = ScrollBars.None;
            this.tb_deviceName.SelectedText = "";
            this.tb_deviceName.SelectionLength = 0;
            this.tb_deviceName.SelectionStart = 0;
            this.tb_deviceName.ShortcutsEnabled = true;
            this.tb_deviceName.Style = MetroColorStyle.Teal;
            this.tb_deviceName.UseSelectable = true;
            this.tb_deviceName.WaterMarkColor = Color.FromArgb(109, 109, 109);
            this.tb_deviceName.WaterMarkFont = new Font("Segoe UI", 12F, FontStyle.Italic, GraphicsUnit.Pixel);
            this.tb_deviceName.Validated += new EventHandler(this.tb_deviceName_Validated);
            // 
            // metroLabel3
            // 
            resources.ApplyResources(this.metroLabel3, "metroLabel3");
            this.metroLabel3.ForeColor = Color.Black;
            this.metroLabel3.Name = "metroLabel3";
            // 
            // b_templateMBUS
            // 
            this.b_templateMBUS.BackColor = Color.FromArgb(224, 236, 224);
            this.b_templateMBUS.ForeColor = Color.DimGray;
            resources.ApplyResources(this.b_templateMBUS, "b_templateMBUS");
            this.b_templateMBUS.Name = "b_templateMBUS";
            this.b_templateMBUS.UseSelectable = true;
            this.b_templateMBUS.Click += new EventHandler(this.b_templateMBUS_Click);
            // 
            // tv_devices
            // 
            this.tv_devices.BorderStyle = BorderStyle.FixedSingle;
            this.tv_devices.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            resources.ApplyResources(this.tv_devices, "tv_devices");
            this.tv_devices.ItemHeight = 22;
            this.tv_devices.Name = "tv_devices";
            this.tv_devices.Nodes.AddRange(new TreeNode[] {
            ((TreeNode)(resources.GetObject("tv_devices.Nodes"))),
            ((TreeNode)(resources.GetObject("tv_devices.Nodes1"))),
            ((TreeNode)(resources.GetObject("tv_devices.Nodes2"))),
            ((TreeNode)(resources.GetObject("tv_devices.Nodes3"))),
            ((TreeNode)(resources.GetObject("tv_devices.Nodes4")))});
            this.tv_devices.SelectedNodes = ((List<TreeNode>)(resources.GetObject("tv_devices.SelectedNodes")));
            this.tv_devices.AfterCheck += new TreeViewEventHandler(this.tv_devices_AfterCheck);
            this.tv_devices.DrawNode += new DrawTreeNodeEventHandler(this.tv_devices_DrawNode);
            this.tv_devices.AfterSelect += new TreeViewEventHandler(this.tv_devices_AfterSelect);
            this.tv_devices.Validating += new CancelEventHandler(this.tv_devices_Validating);
            // 
            // p_addDevice
            // 
            this.p_addDevice.BorderColor = Color.Transparent;
            this.p_addDevice.Controls.Add(this.metroLabel3);
            this.p_addDevice.Controls.Add(this.label24);
            this.p_addDevice.Controls.Add(this.b_templateMBUS);
            this.p_addDevice.Controls.Add(this.b_addDevice);
            this.p_addDevice.Controls.Add(this.cb_contPolling);
            this.p_addDevice.Controls.Add(this.nb_devToAdd);
            this.p_addDevice.Controls.Add(this.label9);
            this.p_addDevice.Controls.Add(this.label20);
            this.p_addDevice.Controls.Add(this.label8);
            this.p_addDevice.Controls.Add(this.cb_baudrate);
            this.p_addDevice.Controls.Add(this.cb_readOnStart);
            resources.ApplyResources(this.p_addDevice, "p_addDevice");
            this.p_addDevice.Name = "p_addDevice";
            // 
            // p_devDeleteMultiple
            // 
            this.p_devDeleteMultiple.Controls.Add(this.b_deviceDeleteMultiple);
            this.p_devDeleteMultiple.Controls.Add(this.label31);
            resources.ApplyResources(this.p_devDeleteMultiple, "p_devDeleteMultiple");
            this.p_devDeleteMultiple.Name = "p_devDeleteMultiple";
            // 
            // b_deviceDeleteMultiple
            // 
            this.b_deviceDeleteMultiple.BackColor = Color.FromArgb(224, 236, 224);
            this.b_deviceDeleteMultiple.ForeColor = Color.DimGray;
            resources.ApplyResources(this.b_deviceDeleteMultiple, "b_deviceDeleteMultiple");
            this.b_deviceDeleteMultiple.Name = "b_deviceDeleteMultiple";
            this.b_deviceDeleteMultiple.UseSelectable = true;
            this.b_deviceDeleteMultiple.Click += new EventHandler(this.b_deleteDevice_Click);
            // 
            // label31
            // 
            resources.ApplyResources(this.label31, "label31");
            this.label31.ForeColor = Color.Black;
            this.label31.Name = "label31";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.panel7);
            this.panel5.Controls.Add(this.metroLabel6);
            this.panel5.Controls.Add(this.label27);
            this.panel5.Controls.Add(this.b_scanDevices);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // panel7
            // 
            this.panel7.BackColor = Color.LightGray;
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            // 
            // metroLabel6
            // 
            resources.ApplyResources(this.metroLabel6, "metroLabel6");
            this.metroLabel6.FontSize = MetroLabelSize.Tall;
            this.metroLabel6.ForeColor = Color.DimGray;
            this.metroLabel6.Name = "metroLabel6";
            // 
            // label27
            // 
            resources.ApplyResources(this.label27, "label27");
            this.label27.ForeColor = Color.Black;
            this.label27.Name = "label27";
            // 
            // frmExternalMbus
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.p_devDeleteMultiple);
            this.Controls.Add(this.p_addDevice);
            this.Controls.Add(this.cb_advancedConfig);
            this.Controls.Add(this.p_advanced);
            this.Controls.Add(this.p_device);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.tv_devices);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmExternalMbus";
            this.Load += new EventHandler(this.frmExternalMBUS_Load);
            this.MouseClick += new MouseEventHandler(this.frmExternalMBUS_MouseClick);
            this.p_advanced.ResumeLayout(false);
            this.p_advanced.PerformLayout();
            this.p_resetSubcode.ResumeLayout(false);
            this.p_resetSubcode.PerformLayout();
            ((ISupportInitialize)(this.nb_pollPeriod)).EndInit();
            ((ISupportInitialize)(this.nb_devToAdd)).EndInit();
            this.p_device.ResumeLayout(false);
            this.p_device.PerformLayout();
            ((ISupportInitialize)(this.nb_devMedia)).EndInit();
            ((ISupportInitialize)(this.nb_devVersion)).EndInit();
            ((ISupportInitialize)(this.nb_deviceAddress)).EndInit();
            this.p_addDevice.ResumeLayout(false);
            this.p_addDevice.PerformLayout();
            this.p_devDeleteMultiple.ResumeLayout(false);
            this.p_devDeleteMultiple.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
