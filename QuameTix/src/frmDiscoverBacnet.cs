/*
 * Runs a modal dialog that explores a BACnet network through a BacComm instance, lists the devices
 * it reports, reads each chosen device's objects and their names, and on save turns checked
 * devices and active objects into lists for the caller. BacComm's ScannedDevice, DiscoveredObject
 * and DiscoverFinished events keep _scannedDevices in step with dgv_bacDevices, so row j of that
 * grid and element j of the list must describe the same device. A discovery starts in
 * PerformDiscover; DiscoverFinished then runs a worker that reads every object name, and a
 * multi-device pass on its own thread waits on _canDiscoverNext and BacComm before each next
 * device. Because events and workers run off the UI thread, grid and label changes go through the
 * Invoke wrappers below, and three mutexes serialize device reception, device-name reads and
 * object-name reads. After an OK close the caller reads DiscoveredDevices, DiscoveredObjects,
 * ImportMode and NeedInitializeSignals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using MetroFramework.Forms;

namespace QuameTix
{
	public partial class frmDiscoverBacnet : MetroForm
	{
		#region Attributes

		/// <summary>
		/// Column indexes of dgv_bacObjects, in the order CreateBACObjectRow fills the cells:
		/// active check box, description, BACnet instance, type string.
		/// </summary>
		private const int COL_OBJ_CHECK = 0;
		private const int COL_OBJ_DESC = 1;
		private const int COL_OBJ_INSTANCE = 2;
		private const int COL_OBJ_TYPE = 3;
		/// <summary>
		/// Explorer settings passed to StartScan; StartListening overwrites its mode from the media
		/// that BacComm reports, and the advanced dialog can replace the whole value.
		/// </summary>
		private BACNetExplorerConfig _explorerConfig;
		private BACnetDiscoverImportMode _importMode;
		/// <summary>
		/// Number of devices the caller already has; in ADD mode new device indexes and object
		/// devIndex values are shifted by it so they follow the existing ones.
		/// </summary>
		private int _currentDevCount;

		private BacComm _bacComm;

		/// <summary>
		/// Devices reported by the scan, each with its own object list; row order in dgv_bacDevices
		/// matches this list.
		/// </summary>
		private List<BACnetScannedDevice> _scannedDevices;
		private List<BACnetDevice> _devices;
		private List<BACNetClientObject> _bacObjects;
		/// <summary>
		/// Index of the device whose discovery was started last; DiscoverFinished reads it to know
		/// which device's object names to fetch.
		/// </summary>
		private int _currentSelectedIndex;
		private bool _needInitializeSignals;
		/// <summary>
		/// Set by stop and cancel; the object-name loop and the multi-device loop both check it and
		/// end early.
		/// </summary>
		private bool _forceStop;
		/// <summary>
		/// When false the name pass still stores object names in _scannedDevices but does not write
		/// them into dgv_bacObjects, as in a multi-device pass where the grid may show another
		/// device.
		/// </summary>
		private bool _needUpdateTable;
		private bool _isListening;

		/// <summary>
		/// False from DiscoverFinished until the object-name pass ends; PerformMassiveDiscover
		/// waits on it so two devices are never discovered at once.
		/// </summary>
		private bool _canDiscoverNext = true;

		private bool _isFirstTableRow;
		/// <summary>
		/// True only while a row is added by code, so the SelectionChanged raised by the add clears
		/// the selection instead of loading device details.
		/// </summary>
		private bool _isAutomaticRowUpdate;

		private readonly Mutex _mutex = new Mutex();
		private readonly Mutex _mutexObj = new Mutex();
		private readonly Mutex _mutexReceive = new Mutex();

		//Device comms parameters
		private bool _commsEnabled;
		/// <summary>
		/// Internal traffic state saved when the dialog disables traffic, and given back to BacComm
		/// when it is enabled again on save or cancel.
		/// </summary>
		private int _debugLevel;

		#endregion Attributes

		#region Properties
		
		/// <summary>
		/// True only after Save was pressed, whether or not a device was selected.
		/// </summary>
		public bool NeedInitializeSignals
		{
			get
			{
				return _needInitializeSignals;
			}
		}

		/// <summary>
		/// Filled by CreateObjectsCollection when Save is pressed; empty before that.
		/// </summary>
		public List<BACnetDevice> DiscoveredDevices
		{
			get
			{
				return _devices;
			}
		}
		public List<BACNetClientObject> DiscoveredObjects
		{
			get
			{
				return _bacObjects;
			}
		}

		public BACnetDiscoverImportMode ImportMode
		{
			get
			{
				return _importMode;
			}
		}

		#endregion Properties

		#region Thread Actions

		private delegate void SetProgressBarValueCallback(MetroFramework.Controls.MetroProgressBar pb, int value);
		/// <summary>
		/// Runs on the UI thread, marshalling itself through Invoke when called from a worker.
		/// Percent is integer math on pb_scan.Maximum: value 7 with Maximum 20 gives 35 %. A
		/// Maximum of 0 would throw on the division, which the catch only logs.
		/// </summary>
		private void SetProgressBarValue(MetroFramework.Controls.MetroProgressBar pb, int value)
		{
			try
			{
				if (pb.InvokeRequired)
				{
					SetProgressBarValueCallback d = SetProgressBarValue;
					Invoke(d, new object[] { pb, value });
				}
				else
				{
					l_scanInfo.Text = "Scanning...";
					pb.Value = value;
					l_percentScan.Text = ((value * 100) / pb_scan.Maximum).ToString() + " %";
				}
			}
			catch (Exception ex)
			{
				JalvirixLog.WriteError(ex);
				JalvirixLog.WriteError("Unable to update progress bar in", 0);
			}
		}
		private delegate void SetProgressBarModeCallback(MetroFramework.Controls.MetroProgressBar pb, int max, ProgressBarStyle style);
		/// <summary>
		/// Sets style and maximum and resets the value to 0; the object-name pass sets the maximum
		/// to the device's object count so each loop index maps to one step.
		/// </summary>
		private void SetProgressBarMode(MetroFramework.Controls.MetroProgressBar pb, int max, ProgressBarStyle style)
		{
			try
			{
				if (pb.InvokeRequired)
				{
					SetProgressBarModeCallback d = SetProgressBarMode;
					Invoke(d, new object[] { pb, max, style });
				}
				else
				{
					pb_scan.ProgressBarStyle = style;
					pb_scan.Maximum = max;
					pb_scan.Value = 0;
				}
			}
			catch (Exception ex)
			{
				JalvirixLog.WriteError(ex);
				JalvirixLog.WriteError("Unable to update progress bar in", 0);
			}
		}

		private delegate void AddItemInListboxCallback(DataGridView dgv, DataGridViewRow row);
		/// <summary>
		/// Adds a device row on the UI thread. _isAutomaticRowUpdate stays true during the add so
		/// the SelectionChanged handler it may raise ignores the new row; the Discover Selected
		/// Devices button is shown once a row exists.
		/// </summary>
		public void AddItemInListbox(DataGridView dgv, DataGridViewRow row)
		{
			try
			{
				if (dgv_bacDevices.InvokeRequired)
				{
					AddItemInListboxCallback d = AddItemInListbox;
					Invoke(d, new object[] { dgv, row });
				}
				else
				{
					if (dgv.Rows.Count == 0)
					{
						_isFirstTableRow = true;
					}
					else
					{
						_isFirstTableRow = false;
					}
					_isAutomaticRowUpdate = true;
					// Rows.Add needs columns to place the cells, so nothing is added while the
					// grid has none.
					if (dgv.ColumnCount > 0)
						dgv.Rows.Add(row);
					_isAutomaticRowUpdate = false;

					SetControlProperties(b_discoverAll, true, true);
				}
			}
			catch (Exception ex)
			{
				JalvirixLog.WriteError("Unable to AddItemInListBox.", ex);
			}
		}

		private delegate void SetTextInLabelCallback(Control ctrl, string text);
		private void SetTextInLabel(Control ctrl, string text)
		{
			if (ctrl.InvokeRequired)
			{
				SetTextInLabelCallback d = SetTextInLabel;
				Invoke(d, new object[] { ctrl, text });
			}
			else
			{
				ctrl.Text = text;
			}
		}

		private delegate void ClearDataGridViewRowsCallback(DataGridView dgv);
		public void ClearDataGridViewRows(DataGridView dgv)
		{
			if (dgv.InvokeRequired)
			{
				ClearDataGridViewRowsCallback d = ClearDataGridViewRows;
				Invoke(d, new object[] { dgv });
			}
			else
			{
				dgv.Rows.Clear();
			}
		}

		private delegate void SetControlPropertiesCallback(Control ctrl, bool enabled, bool visible);
		private void SetControlProperties(Control ctrl, bool enabled, bool visible)
		{
			try
			{
				if (ctrl.InvokeRequired)
				{
					SetControlPropertiesCallback d = SetControlProperties;
					Invoke(d, new object[] { ctrl, enabled, visible });
				}
				else
				{
					ctrl.Enabled = enabled;
					ctrl.Visible = visible;
				}
			}
			catch (Exception ex)
			{
				JalvirixLog.WriteError("Unable to SetControlProperties", ex);
			}
		}

		private delegate void AddRowInDataGridViewCallback(DataGridView dgv, DataGridViewRow dgvRow);
		public void AddRowInDataGridView(DataGridView dgv, DataGridViewRow dgvRow)
		{
			if (dgv.InvokeRequired)
			{
				AddRowInDataGridViewCallback d = AddRowInDataGridView;
				Invoke(d, new object[] { dgv, dgvRow });
			}
			else
			{
				if (dgv.ColumnCount > 0)
					dgv.Rows.Add(dgvRow);
			}
		}

		private delegate void ClearRowsInDatagridviewCallback(DataGridView dgv);
		public void ClearRowsInDatagridview(DataGridView dgv)
		{
			if (dgv.InvokeRequired)
			{
				ClearRowsInDatagridviewCallback d = ClearRowsInDatagridview;
				Invoke(d, new object[] { dgv });
			}
			else
			{
				dgv.Rows.Clear();
			}
		}
		private delegate void ClearListBoxCallback(CheckedListBox clb);
		/// <summary>
		/// Clears the given list box and also all device rows of dgv_bacDevices.
		/// </summary>
		public void ClearListBox(CheckedListBox clb)
		{
			if (clb.InvokeRequired)
			{
				ClearListBoxCallback d = ClearListBox;
				Invoke(d, new object[] { clb });
			}
			else
			{
				clb.Items.Clear();
				dgv_bacDevices.Rows.Clear();
			}
		}

		private delegate void UpdateCellWithValueCallback(DataGridView dgv, int rowIndex, int cellIndex, string value);
		/// <summary>
		/// Errors such as a row index no longer present after the grid was cleared are logged, not
		/// thrown, so a background name pass keeps going.
		/// </summary>
		public void UpdateCellWithValue(DataGridView dgv, int rowIndex, int cellIndex, string value)
		{
			try
			{
				if (dgv.InvokeRequired)
				{
					UpdateCellWithValueCallback d = UpdateCellWithValue;
					Invoke(d, new object[] { dgv, rowIndex, cellIndex, value });
				}
				else
				{
					dgv.Rows[rowIndex].Cells[cellIndex].Value = value;
				}
			}
			catch (Exception ex)
			{
				JalvirixLog.WriteError("Unable to UpdateCellWithValue", ex);
			}
		}
		#endregion Thread Actions

		#region Initialization

		/// <summary>
		/// Lists and the default explorer config are created before InitializeComponent, and
		/// handlers are attached before traffic is disabled; the scan itself starts only on Load.
		/// </summary>
		public frmDiscoverBacnet(SelroTor selroTor, INTERNAL_PROTOCOLS intProt, int devCount)
		{

			_scannedDevices = new List<BACnetScannedDevice>();
			_devices = new List<BACnetDevice>();
			_bacObjects = new List<BACNetClientObject>();
			_explorerConfig = JalvirixBACnet.InitDefaultExplorerConfig();

			_bacComm = new BacComm(selroTor);

			_currentDevCount = devCount;
			_bacComm.InternalProtocol = intProt;

			InitializeComponent();
			TabOrderManager tomanager = new TabOrderManager(this);
			tomanager.SetTabOrder(TabOrderManager.TabScheme.AcrossFirst);

			SetCustomTooltips();
			CreateHandlers();
			LoadScannedDevices();

			EnableDisableComms(true);
		}
		/// <summary>
		/// true disables BacComm internal traffic and stores the previous enabled flag and debug
		/// level in the fields; false gives those stored values back, so a disable must come first.
		/// </summary>
		private void EnableDisableComms(bool disableTraffic)
		{
			if (disableTraffic)
			{
				_commsEnabled = false;
				_debugLevel = 0;
				_bacComm.DisableInternalTraffic(out _commsEnabled, out _debugLevel);
			}
			else
			{
				_bacComm.EnableInternalTraffic(_commsEnabled, _debugLevel);
			}
		}

		//Set the tooltips in this form
		private void SetCustomTooltips()
		{
			tt_discoverBACnet.SetToolTip(b_advConfig, Properties.Resources.tooltip_bacdisc_b_scan);
			tt_discoverBACnet.SetToolTip(b_scan, Properties.Resources.tooltip_bacdisc_b_scan);
			tt_discoverBACnet.SetToolTip(b_discoverAll, Properties.Resources.tooltip_bacdisc_b_discoverAll);
			tt_discoverBACnet.SetToolTip(b_devDiscover, Properties.Resources.tooltip_bacdisc_b_devDiscover);
			tt_discoverBACnet.SetToolTip(b_save, Properties.Resources.tooltip_b_save);
			tt_discoverBACnet.SetToolTip(b_cancel, Properties.Resources.tooltip_b_cancel);
			tt_discoverBACnet.SetToolTip(rb_saveReplace, Properties.Resources.tooltip_bacdisc_rb_saveReplace);
			tt_discoverBACnet.SetToolTip(rb_saveAdd, Properties.Resources.tooltip_bacdisc_rb_saveAdd);
		}

		private void CreateHandlers()
		{
			// Comms are initialized before subscribing; DeleteHandlers undoes both in the same
			// order.
			_bacComm.InitializeComms();
			_bacComm.ScannedDevice += ScannedDevice;
			_bacComm.DiscoverFinished += DiscoverFinished;
			_bacComm.DiscoverFailed += DiscoverFailed;
			_bacComm.DiscoveredObject += DiscoveredObject;
		}

		private void DeleteHandlers()
		{
			_bacComm.StopComms();
			_bacComm.ScannedDevice -= ScannedDevice;
			_bacComm.DiscoverFinished -= DiscoverFinished;
			_bacComm.DiscoverFailed -= DiscoverFailed;
			_bacComm.DiscoveredObject -= DiscoveredObject;
		}

		/// <summary>
		/// Called from BacComm once per reported device; _mutexReceive serializes calls so the
		/// contains check and the add cannot interleave. A device already in the list is skipped,
		/// so repeated replies make no duplicate row.
		/// </summary>
		private void ScannedDevice(object sender, EventArgs e)
		{
			_mutexReceive.WaitOne();
			try
			{
				BACnetScannedDevice dev = (BACnetScannedDevice)sender;
				int finalIndex;
				if (!JalvirixBACnet.IsDeviceContained(_scannedDevices, dev, out finalIndex))
				{
					_scannedDevices.Add(dev);
					DataGridViewRow row = new DataGridViewRow();
					row.Cells.Add(new DataGridViewCheckAndTextCell
					{
						Value = dev.enabled,
						Text = dev.name + " (" + dev.devInstance + ")",
					});
					AddItemInListbox(dgv_bacDevices, row);
				}
			}
			finally
			{
				_mutexReceive.ReleaseMutex();
			}
		}
		/// <summary>
		/// Runs on the worker thread started by DiscoverFinished. Asks each object's name in list
		/// order, moving the progress bar, and stops early on _forceStop; then restores the buttons
		/// and labels and reopens _canDiscoverNext. Holding _mutex makes a device-name read on
		/// another thread wait until the pass ends.
		/// </summary>
		private void UpdateDeviceObjectsNames(int selectedIndex)
		{
			_mutex.WaitOne();
			try
			{
				SetProgressBarMode(pb_scan, _scannedDevices[selectedIndex].objects.Count, ProgressBarStyle.Continuous);
				// Lets the UI thread process pending messages before the long loop of property
				// requests.
				Application.DoEvents();
				for (int i = 0; i < _scannedDevices[selectedIndex].objects.Count && !_forceStop; i++)
				{
					SetProgressBarValue(pb_scan, i);
					UpdateDeviceObjectName(selectedIndex, i);
				}

				SetControlProperties(dgv_bacDevices, true, true);
				SetControlProperties(b_devDiscover, true, true);
				SetTextInLabel(b_devDiscover, "Discover");
				SetTextInLabel(b_discoverAll, "Discover Selected Devices");
				// Reopens the way for the next device once this pass ends. The stop flag stays set
				// so a running multi-device pass sees it.
				_canDiscoverNext = true;
				ArrangeControls(false);
			}
			finally
			{
				_mutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// Args[0] carries the device instance, which is matched against devInstance, not a list
		/// index. The object is stored on its device; a grid row is added only when that device is
		/// the single selected row, with the running object count as description, so the third
		/// object shows "3" until its name is read.
		/// </summary>
		private void DiscoveredObject(object sender, MyEventArgs e)
		{
			BACNetClientObject bacObject = (BACNetClientObject)sender;
			MyEventArgs ev = e;
			int devIndex = (int)ev.Args[0];
			int scIndex = _scannedDevices.FindIndex(x => x.devInstance == devIndex);
			if (scIndex != -1)
			{
				BACnetScannedDevice dev = _scannedDevices[scIndex];
				dev.objects.Add(bacObject);

				if ((dgv_bacDevices.SelectedRows.Count == 1) && (scIndex == dgv_bacDevices.SelectedRows[0].Index))
				{
					AddRowInDataGridView(dgv_bacObjects, CreateBACObjectRow(bacObject, dev.objects.Count.ToString()));
				}
			}
		}

		private void DiscoverFailed(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Closes _canDiscoverNext first so a waiting multi-device pass cannot start the next
		/// device before object names are read, then reads them on a new thread to keep the event
		/// source free.
		/// </summary>
		private void DiscoverFinished(object sender, EventArgs e)
		{
			_canDiscoverNext = false;
			Thread t = new Thread(() =>
			{
				UpdateDeviceObjectsNames(_currentSelectedIndex);
			});
			t.Start();
		}

		#endregion Initialization

		#region Device scan methods
		/// <summary>
		/// Starts discovery of one device. An index past the end of _scannedDevices only shows a
		/// message. Otherwise the device's objects and the objects grid are cleared, the devices
		/// grid is locked, the buttons switch to Stop, and BacComm is asked to discover by
		/// instance, MAC and network number.
		/// </summary>
		private void PerformDiscover(int selectedIndex, bool needUpdateTable)
		{
			Cursor.Current = Cursors.WaitCursor;
			Application.DoEvents();

			//update scan with no name in table
			_needUpdateTable = needUpdateTable;

			//progress bar config
			SetProgressBarMode(pb_scan, 100, ProgressBarStyle.Marquee);

			//check if selected index exists
			if (selectedIndex >= _scannedDevices.Count)
			{
				MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], "Please, select a valid device", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			else
			{
				//clear object
				_scannedDevices[selectedIndex].objects.Clear();
				ClearDataGridViewRows(dgv_bacObjects);

				SetControlProperties(dgv_bacDevices, false, true);
				SetTextInLabel(b_devDiscover, "Stop");
				SetTextInLabel(b_discoverAll, "Stop discover devices");
				SetTextInLabel(l_percentScan, "0 %");
				SetTextInLabel(l_scanInfo, "Initializing Discover on DevInstace: " + _scannedDevices[selectedIndex].devInstance.ToString());
				ArrangeControls(true);

				_bacComm.StartDiscoverDevice(_scannedDevices[selectedIndex].devInstance, _scannedDevices[selectedIndex].macAddress, _scannedDevices[selectedIndex].netNumber);
				// Stored after the start call; DiscoverFinished uses it to pick the device whose
				// names to read.
				_currentSelectedIndex = selectedIndex;
			}
			Cursor.Current = Cursors.Default;
		}
		#endregion Device scan methods

		#region General
		//Show/hide controls enabled for scan
		private void ArrangeControls(bool scan)
		{
			// true shows the progress controls and disables Explore; false hides them again and
			// enables Save only if the objects grid has rows.
			if (scan)
			{
				SetControlProperties(b_scan, false, true);
				SetControlProperties(l_scanInfo, true, true);
				SetControlProperties(pb_scan, true, true);
				SetControlProperties(l_percentScan, true, true);
			}
			else
			{
				if (dgv_bacObjects.Rows.Count > 0)
					SetControlProperties(b_save, true, true);
				SetControlProperties(b_scan, true, true);
				SetControlProperties(pb_scan, false, false);
				SetControlProperties(l_percentScan, false, false);
				SetControlProperties(l_scanInfo, true, false);
				SetControlProperties(pb_scan, true, false);
				SetControlProperties(l_percentScan, true, false);
			}
		}
		private void ClearControls()
		{
			dgv_bacObjects.Rows.Clear();

			dgv_bacDevices.Rows.Clear();
			dgv_bacDevices.Enabled = false;
			tb_devInstance.Text = "";
			tb_devName.Text = "";
			tb_devNetwork.Text = "";
			tb_devVendor.Text = "";
			b_devDiscover.Enabled = false;
		}
		private void EnableAllForScanning(bool enable)
		{
			SetControlProperties(dgv_bacObjects, enable, true);
		}

		#endregion General

		#region Events
		#region Buttons
		/*
		* Function: Click on "Save" button
		*/
		private void b_save_Click(object sender, EventArgs e)
		{
			// Set before any check, so it stays true even when the dialog stays open for want of a
			// selected device.
			_needInitializeSignals = true;

			// Handlers are removed and traffic restored before building the lists; if nothing is
			// selected both are put back so the dialog can keep exploring.
			DeleteHandlers();
			EnableDisableComms(false);

			CreateObjectsCollection();
			if (_devices.Count == 0)
			{
				MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], "Please, select at least one BACnet Device", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
				CreateHandlers();
				EnableDisableComms(true);
				return;
			}
			if (_isListening)
			{
				StopListening();
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Rebuilds both result lists from the checked rows of dgv_bacDevices. Device indexes count
		/// from 0 in REPLACE mode and from _currentDevCount in ADD mode; with 3 existing devices
		/// the first checked one gets index 3. Only objects of a supported type that are active are
		/// kept, each given the index of the device just added, shifted the same way in ADD mode.
		/// </summary>
		private void CreateObjectsCollection()
		{
			_devices = new List<BACnetDevice>();
			_bacObjects = new List<BACNetClientObject>();
			for (int i = 0; i < _scannedDevices.Count; i++)
			{
				// Reads the check state from row i, relying on the grid rows being in
				// _scannedDevices order.
				if ((bool)dgv_bacDevices[0, i].Value == true)
				{
					if (_importMode == BACnetDiscoverImportMode.ADD)
					{
						_devices.Add(CreateDeviceFromScanned(_scannedDevices[i], _devices.Count + _currentDevCount));
					}
					else
						_devices.Add(CreateDeviceFromScanned(_scannedDevices[i], _devices.Count));
					for (int j = 0; j < _scannedDevices[i].objects.Count; j++)
					{
						BACNetClientObject obj = _scannedDevices[i].objects[j];
						if (JalvirixBACnet.TypeIsSupportedOnObjects(obj.typeIndex) && obj.active)
						{
							obj.devIndex = _devices.Count - 1;
							if (_importMode == BACnetDiscoverImportMode.ADD)
							{
								obj.devIndex += _currentDevCount;
							}
							_bacObjects.Add(obj);
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a default device and copies name, instance and network number from the scan. The
		/// recipient type follows the explorer mode, with DEVICE for IP and any other mode.
		/// </summary>
		private BACnetDevice CreateDeviceFromScanned(BACnetScannedDevice scanDev, int index)
		{
			BACnetDevice dev = JalvirixBACnet.CreateDefaultDevice(-1);
			dev.name = scanDev.name;
			dev.recipientInstance = scanDev.devInstance;
			dev.recipientNetworkNumber = scanDev.netNumber;
			dev.index = index;
			switch (scanDev.mode)
			{
				case BACnetExplorerMode.IP:
					dev.recipientType = BACRecipientType.DEVICE;
					break;
				case BACnetExplorerMode.MSTP:
					dev.recipientType = BACRecipientType.ADDRESS_MSTP;
					break;
				default:
					dev.recipientType = BACRecipientType.DEVICE;
					break;
			}
			// A 1-byte address is stored as the MS/TP address; a 6-byte address is read as four
			// IPv4 octets and a port. Any other length leaves the default address fields.
			byte[] buffer = JalvirixUtils.StringToByteArray(scanDev.macAddress);
			if (buffer.Length == 1) // Mode MS/TP o ARCNET
			{
				dev.recipientAddressMSTP = Convert.ToInt32(buffer[0]);
			}
			else if (buffer.Length == 6) // Mode IP
			{
				dev.recipientAddressIP = buffer[0] + "." + buffer[1] + "." + buffer[2] + "." + buffer[3];
				// Bytes 4 and 5 are swapped before BitConverter, which on a little-endian machine
				// reads them as a big-endian port: 0xBA then 0xC0 gives 0xBAC0, 47808.
				byte[] portBuffer = new byte[] { buffer[5], buffer[4] };
				dev.recipientAddressPort = BitConverter.ToUInt16(portBuffer, 0);
			}
			return dev;
		}

		private void b_cancel_Click(object sender, EventArgs e)
		{
			// Set first so the object-name loop and the multi-device loop end before handlers are
			// removed.
			_forceStop = true;
			if (_isListening)
			{
				StopListening();
			}
			_bacComm.InitializeFlags(); // Prepare flags for next scan
			Thread.Sleep(200);
			DeleteHandlers();
			DialogResult = DialogResult.Cancel;

			// Traffic is restored to the state saved by the constructor before the dialog closes.
			EnableDisableComms(false);
			Close();
		}

		#endregion Buttons
		#region DataGridView objects table
		//Method to fill each row in objects table
		private DataGridViewRow CreateBACObjectRow(BACNetClientObject bacObject, string description)
		{
			// Cell order here defines the COL_OBJ_* indexes; only the check box cell is editable
			// since the other columns are read-only in the grid.
			DataGridViewRow row = new DataGridViewRow
			{
				Cells =
				{
					new DataGridViewCheckBoxCell()
					{
						Value = bacObject.active
					},
					new DataGridViewTextBoxCell()
					{
						Value = description
					},
					new DataGridViewTextBoxCell()
					{
						Value = bacObject.bacInstance
					},
					new DataGridViewTextBoxCell()
					{
						Value = JalvirixBACnet.GetStringFromBacType(bacObject.typeIndex)
					}
				}
			};
			return row;
		}

		/// <summary>
		/// Rebuilds both grids from _scannedDevices; in the constructor the list is still empty, so
		/// this only clears them.
		/// </summary>
		private void LoadScannedDevices()
		{
			ClearRowsInDatagridview(dgv_bacObjects);
			ClearRowsInDatagridview(dgv_bacDevices);
			foreach (BACnetScannedDevice dev in _scannedDevices)
			{
				DataGridViewRow row = new DataGridViewRow();
				row.Cells.Add(new DataGridViewCheckAndTextCell
				{
					Value = dev.enabled,
					Text = dev.name + " (" + dev.devInstance + ")",
				});
				AddItemInListbox(dgv_bacDevices, row);
				SetControlProperties(b_discoverAll, true, true);
			}
		}

		/// <summary>
		/// Always marshals to the UI thread through Invoke; the caller blocks until the cell is
		/// refreshed.
		/// </summary>
		private void UpdateScannedDevice(BACnetScannedDevice dev, int devIndex)
		{
			Invoke((Action)(() =>
			{
				DataGridViewCheckAndTextCell cell = (DataGridViewCheckAndTextCell)dgv_bacDevices.Rows[devIndex].Cells[0];
				cell.Value = dev.enabled;
				cell.Text = dev.name + " (" + dev.devInstance + ")";
				Application.DoEvents();
			}));
		}

		#endregion DataGridView objects table

		#region DataGridView devices table
		/// <summary>
		/// The button's caption decides the action: while it reads Stop the click stops, otherwise
		/// it discovers the single selected device and lets names be written to the objects grid.
		/// </summary>
		private void b_devDiscover_Click(object sender, EventArgs e)
		{
			if (b_devDiscover.Text == "Stop")
				StopDiscover();
			else
			{
				_forceStop = false;
				PerformDiscover(dgv_bacDevices.SelectedRows[0].Index, true);
			}
		}

		/// <summary>
		/// Multi-device discovery runs on its own thread because it waits in a loop between
		/// devices.
		/// </summary>
		private void b_discoverAll_Click(object sender, EventArgs e)
		{
			if (b_discoverAll.Text.Contains("Stop"))
				StopDiscover();
			else
			{
				_forceStop = false;
				Thread guardThread = new Thread(PerformMassiveDiscover);
				guardThread.Start();
			}
		}

		/// <summary>
		/// Visits each checked row in order. Before each device it waits until BacComm is no longer
		/// waiting for information and the previous name pass has reopened _canDiscoverNext, then
		/// ends if a stop was asked. A device with an empty name has it read first, and discovery
		/// runs with grid updates off.
		/// </summary>
		private void PerformMassiveDiscover()
		{
			SetTextInLabel(b_discoverAll, "Stop Discover");
			for (int j = 0; j < dgv_bacDevices.Rows.Count; j++)
			{
				if ((bool)dgv_bacDevices[0, j].Value == true)
				{
					while (_bacComm.IsWaitingInfo() || !_canDiscoverNext)
					{
						Thread.Sleep(10);
					}
					if (_forceStop)
					{
						break;
					}
					if (_scannedDevices[j].name == "")
					{
						//Update device name before discover, for better export name
						Cursor.Current = Cursors.WaitCursor;
						UpdateDeviceName(_scannedDevices[j], j);
						Cursor.Current = Cursors.Default;
					}
					PerformDiscover(j, false);
				}
			}
		}

		/// <summary>
		/// Only sets the flag and resets the UI; the running loops end the next time they check
		/// _forceStop.
		/// </summary>
		private void StopDiscover()
		{
			_forceStop = true;
			pb_scan.Visible = false;
			SetProgressBarMode(pb_scan, 100, ProgressBarStyle.Continuous);
			SetControlProperties(dgv_bacDevices, true, true);
			SetControlProperties(b_devDiscover, true, true);
			SetTextInLabel(b_devDiscover, "Discover");
			SetTextInLabel(b_discoverAll, "Discover Selected Devices");
			ArrangeControls(false);
		}

		/// <summary>
		/// Reads the OBJECT_NAME property of the device object and stores it as UTF-8 text decoded
		/// from the returned string's bytes. The grid row is rewritten only when the name changed.
		/// A failed request leaves the name as it was.
		/// </summary>
		private void UpdateDeviceName(BACnetScannedDevice dev, int devIndex)
		{
			_mutex.WaitOne();
			try
			{
				string name;
				if (_bacComm.AskProperty(dev.devInstance, dev.macAddress, dev.netNumber, JalvirixBACnet.GetObjectID(BACNetType.DEV, dev.devInstance), BACProperty.OBJECT_NAME, out name))
				{
					string oriName = dev.name;
					dev.name = System.Text.Encoding.UTF8.GetString(JalvirixUtils.StringToByteArray(name));
					_scannedDevices[devIndex] = dev;
					if (oriName != dev.name)
					{
						UpdateScannedDevice(dev, devIndex);
					}
				}
			}
			finally
			{
				_mutex.ReleaseMutex();
			}

		}


		/*
		* Function: Read the device object name for better UI experience.
		*/
		private void UpdateDeviceObjectName(int devIndex, int objectIndex)
		{
			// _mutexObj serializes single object-name requests so two callers do not overlap on
			// BacComm.
			_mutexObj.WaitOne();
			try
			{
				BACNetClientObject obj = _scannedDevices[devIndex].objects[objectIndex];
				string name;
				if (_bacComm.AskProperty(
						_scannedDevices[devIndex].devInstance,
						_scannedDevices[devIndex].macAddress,
						_scannedDevices[devIndex].netNumber,
						JalvirixBACnet.GetObjectID(obj.typeIndex, obj.bacInstance),
						BACProperty.OBJECT_NAME,
						out name))
				{

					obj.description = System.Text.Encoding.UTF8.GetString(JalvirixUtils.StringToByteArray(name));
					_scannedDevices[devIndex].objects[objectIndex] = obj;
					// The result is always stored in the list; the grid cell in column 1 is
					// written only for a single-device discovery, when the grid shows this device.
					if (_needUpdateTable)
					{
						UpdateCellWithValue(dgv_bacObjects, objectIndex, 1, obj.description);
					}

				}
			}
			finally
			{
				_mutexObj.ReleaseMutex();
			}

		}

		private void LoadDeviceInformation(int selectedIndex)
		{
			// -1 hides the details panel; an index past the end of the list leaves the panel as it
			// is.
			if (selectedIndex == -1)
				p_deviceInfo.Visible = false;
			else
			{
				if (_scannedDevices.Count > selectedIndex)
				{
					p_deviceInfo.Visible = true;
					tb_devInstance.Text = _scannedDevices[selectedIndex].devInstance.ToString();
					tb_devName.Text = _scannedDevices[selectedIndex].name;
					tb_devNetwork.Text = _scannedDevices[selectedIndex].netNumber.ToString();
					tb_devVendor.Text = _scannedDevices[selectedIndex].vendor.ToString();
					b_devDiscover.Enabled = true;
					LoadDeviceObjects(_scannedDevices[selectedIndex].objects);
				}
			}
		}

		private void LoadDeviceObjects(List<BACNetClientObject> objects)
		{
			dgv_bacObjects.Rows.Clear();
			foreach (BACNetClientObject obj in objects)
			{
				AddRowInDataGridView(dgv_bacObjects, CreateBACObjectRow(obj, obj.description));
			}
		}

		/// <summary>
		/// Check-box cells of dgv_bacObjects captured on mouse down; null when the selection is
		/// empty or holds any cell outside column 0.
		/// </summary>
		DataGridViewSelectedCellCollection selected = null;
		private void dgv_bacObjects_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (dgv_bacObjects.SelectedCells.Count > 0)
			{
				foreach (DataGridViewCell cell in dgv_bacObjects.SelectedCells)
				{
					if (cell.ColumnIndex != 0)
					{
						selected = null;
						return;
					}
				}
				selected = dgv_bacObjects.SelectedCells;
			}
			else
			{
				selected = null;
			}
		}

		/// <summary>
		/// One captured cell: the edit is committed so CurrentCell.Value holds the new state before
		/// it is saved. Several: all captured cells get the inverse of the current cell's value, so
		/// if it reads checked, every cell is cleared. The capture is dropped after use so the next
		/// change needs a new mouse down.
		/// </summary>
		private void dgv_bacObjects_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (selected != null && selected.Count > 0)
			{
				if (selected.Count == 1)
				{
					dgv_bacObjects.CommitEdit(DataGridViewDataErrorContexts.Commit);
					SaveObjectInformation(dgv_bacDevices.SelectedRows[0].Index, selected[0].RowIndex, Convert.ToBoolean(dgv_bacObjects.CurrentCell.Value));
				}
				else
				{
					bool valueAux = false;
					if (selected[0].ColumnIndex == 0)
					{
						if (Convert.ToBoolean(dgv_bacObjects.CurrentCell.Value))
							valueAux = false;
						else
							valueAux = true;
					}
					for (int i = 0; i < selected.Count; i++)
					{
						selected[i].Value = valueAux;
						SaveObjectInformation(dgv_bacDevices.SelectedRows[0].Index, selected[i].RowIndex, valueAux);
					}
				}
				selected = null;
			}
		}

		/// <summary>
		/// Writes the active flag back into the object of the selected device;
		/// CreateObjectsCollection later keeps only active objects.
		/// </summary>
		private void SaveObjectInformation(int devIndex, int objectIndex, bool enabled)
		{
			BACNetClientObject obj = _scannedDevices[devIndex].objects[objectIndex];
			obj.active = enabled;
			_scannedDevices[devIndex].objects[objectIndex] = obj;
		}

		/// <summary>
		/// A selection raised by an automatic row add is cleared and ignored. One selected row
		/// loads its details and objects and reads the device name if it is empty; several rows
		/// hide the objects grid and blank the detail fields.
		/// </summary>
		private void dgv_bacDevices_SelectionChanged(object sender, EventArgs e)
		{
			b_devDiscover.Enabled = true;
			if (_isAutomaticRowUpdate)
			{
				dgv_bacDevices.ClearSelection();
				_isAutomaticRowUpdate = false;
				return;
			}
			if (dgv_bacDevices.SelectedRows.Count == 1)
			{
				dgv_bacObjects.Visible = true;
				b_devDiscover.Enabled = true;
				int devSelectedIndex = dgv_bacDevices.SelectedRows[0].Index;
				LoadDeviceInformation(devSelectedIndex);
				if (_scannedDevices[dgv_bacDevices.SelectedRows[0].Index].name == "")
				{
					Cursor.Current = Cursors.WaitCursor;
					UpdateDeviceName(_scannedDevices[devSelectedIndex], devSelectedIndex);
					Cursor.Current = Cursors.Default;
				}
			}
			else if (dgv_bacDevices.SelectedRows.Count > 1)
			{
				dgv_bacObjects.Visible = false;
				tb_devInstance.Text = "";
				tb_devName.Text = "";
				tb_devNetwork.Text = "";
				tb_devVendor.Text = "";
				b_devDiscover.Enabled = false;
			}
			_isAutomaticRowUpdate = false;
		}

		/// <summary>
		/// Same capture rule as selected, for the check cells of dgv_bacDevices.
		/// </summary>
		DataGridViewSelectedCellCollection selectedDevs = null;
		private void dgv_bacDevices_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (dgv_bacDevices.SelectedCells.Count > 0)
			{
				foreach (DataGridViewCell cell in dgv_bacDevices.SelectedCells)
				{
					if (cell.ColumnIndex != 0)
					{
						selectedDevs = null;
						return;
					}
				}
				selectedDevs = dgv_bacDevices.SelectedCells;
			}
			else
			{
				selectedDevs = null;
			}
		}

		/// <summary>
		/// Single captured cell saves the current cell's state for the selected row; several get
		/// the inverse of the current cell's value, each saved by its own row index.
		/// </summary>
		private void dgv_bacDevices_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (selectedDevs != null && selectedDevs.Count > 0)
			{
				if (selectedDevs.Count == 1)
				{
					SaveDeviceEnabled(dgv_bacDevices.SelectedRows[0].Index, Convert.ToBoolean(dgv_bacDevices.CurrentCell.Value));
				}
				else
				{
					bool valueAux = false;
					if (selectedDevs[0].ColumnIndex == 0)
					{
						if (Convert.ToBoolean(dgv_bacDevices.CurrentCell.Value))
							valueAux = false;
						else
							valueAux = true;
					}
					for (int i = 0; i < selectedDevs.Count; i++)
					{
						selectedDevs[i].Value = valueAux;
						SaveDeviceEnabled(selectedDevs[i].RowIndex, valueAux);
					}
				}
				selectedDevs = null;
			}
		}

		private void SaveDeviceEnabled(int index, bool value)
		{
			BACnetScannedDevice dev = _scannedDevices[index];
			dev.enabled = value;
			_scannedDevices[index] = dev;
		}
		#endregion DataGridView devices table

		/// <summary>
		/// On OK the new config replaces the old one and a scan starts with it; on cancel nothing
		/// changes.
		/// </summary>
		private void b_advConfig_Click(object sender, EventArgs e)
		{
			using (frmAdvDiscoverBACnet frm = new frmAdvDiscoverBACnet(_explorerConfig))
			{
				frm.ShowDialog();
				if (frm.DialogResult == DialogResult.OK)
				{
					_explorerConfig = frm.ExplorerConfig;
					_bacComm.StartScan(_explorerConfig);
				}
			}
		}

		private void rb_saveAdd_CheckedChanged(object sender, EventArgs e)
		{
			// Both radio handlers read both buttons, so the mode matches whichever button is
			// checked no matter which event fires.
			if (rb_saveAdd.Checked)
				_importMode = BACnetDiscoverImportMode.ADD;
			else if (rb_saveReplace.Checked)
				_importMode = BACnetDiscoverImportMode.REPLACE;
		}

		private void rb_saveReplace_CheckedChanged(object sender, EventArgs e)
		{
			if (rb_saveAdd.Checked)
				_importMode = BACnetDiscoverImportMode.ADD;
			else if (rb_saveReplace.Checked)
				_importMode = BACnetDiscoverImportMode.REPLACE;
		}

		private void frmDiscoverBacnet_Load(object sender, EventArgs e)
		{
			StartListening();
		}

		/// <summary>
		/// The media reported by BacComm sets the explorer mode before the mode label is shown and
		/// the scan starts with that config.
		/// </summary>
		private void StartListening()
		{
			_bacComm.AskMedia(out _explorerConfig.mode);
			SetTextInLabel(l_exploreMode, JalvirixBACnet.GetExplorerModeString(_explorerConfig.mode));
			_bacComm.StartListening();
			SetTextInLabel(b_scan, "Stop");
			SetTextInLabel(l_exploreStatus, "Exploring...");
			_isListening = true;
			_bacComm.StartScan(_explorerConfig);
			SetTextInLabel(b_scan, "Stop");
			SetTextInLabel(l_exploreStatus, "Exploring...");
			_isListening = true;
		}

		/// <summary>
		/// Listening stops first; the scan is stopped only if BacComm still reports one running.
		/// </summary>
		private void StopListening()
		{
			_bacComm.StopListening();
			_isListening = false;
			SetTextInLabel(b_scan, "Start explore");
			SetTextInLabel(l_exploreStatus, "-");
			if (_bacComm.IsScanning())
			{
				_bacComm.StopScan();
			}
		}

		/// <summary>
		/// Toggles exploring on _isListening, which StartListening and StopListening keep current.
		/// </summary>
		private void b_scan_Click(object sender, EventArgs e)
		{
			if (!_isListening)
			{
				StartListening();
			}
			else
			{
				StopListening();
			}
		}
		#endregion Events
	}
}
