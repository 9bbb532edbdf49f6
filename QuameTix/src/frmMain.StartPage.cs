/*
 * Runs the main form's start page and several of its handlers. Recent projects are read from an
 * XML file under the user's application data folder into at most five link labels, and news is
 * fetched on a background thread. Window geometry is restored from config at start and saved at
 * close; holding Shift skips both. Device handlers fill lb_devices from IP discovery or serial
 * ports, with _discoveredDevices matching the list's indexes in IP mode. Dialog handlers write
 * their results back into mProject, and the valueFormChanged flag, set by c_ControlChanged while a
 * dialog is open, decides whether the project is marked unsaved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using QuameTix.Projects;
using QuameTix.JalvirixUtils;

using MetroFramework;
using SelroTor;
using SelroTor.Enums;
using Ookii.Dialogs;

namespace QuameTix
{
	public partial class frmMain : MetroFramework.Forms.MetroForm
	{
		/// <summary>
		/// Returns false when the recent file is missing or anything throws; a throw is logged
		/// first. Returns true once the file is read, even if no link was filled. Entries whose
		/// ProjectPath no longer exists on disk are skipped and use no label.
		/// </summary>
		private bool LoadRecentProjectList()
		{
			Exception exception = null;
			string strRecentListPath;
			int filledCount;
			try
			{
				strRecentListPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), JalvirixOem.ApplicationName,
					JalvirixOem.RecentFilesCode + ".recent.xml");
				if (!File.Exists(strRecentListPath))
				{
					return false;
				}
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load(strRecentListPath);

				// A missing RecentList root gives null here, so the next call throws and the catch
				// turns it into a false result.
				XmlNodeList recentList = xmlDoc.SelectSingleNode("RecentList").SelectNodes("RecentFile");

				filledCount = 0;
				var link = link_recent1;

				// Trace: the first valid entry fills link_recent1 and the count becomes 1, so the
				// next target is link_recent2. The fifth fill makes the count 5 and the loop
				// breaks. An entry that fails leaves the count as it is, so the same label is
				// tried again.
				foreach (XmlNode recent in recentList)
				{
					// A RecentFile node without a ProjectPath attribute throws here and ends the
					// whole load.
					if (File.Exists(recent.Attributes["ProjectPath"].Value))
					{
                        bool correctNode = true;
						// Invoke runs the label update on the UI thread and waits for it, so
						// correctNode is already set when the next line reads it.
						Invoke(new Action(() => { correctNode = SetRecentProjectInformation(link, recent); }));
						if (correctNode) { filledCount++; }
						if (filledCount == 1) { link = link_recent2; }
						else if (filledCount == 2) { link = link_recent3; }
						else if (filledCount == 3) { link = link_recent4; }
						else if (filledCount == 4) { link = link_recent5; }
						else if (filledCount > 4) { break; }
					}
				}
				Application.DoEvents();
			}
			catch (Exception ex) { exception = ex; }
			if (exception != null)
			{
				JalvirixLog.WriteError(Properties.Resources.message_loadRecentFail, exception);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Fills one link label from a RecentFile node. Returns false, leaving the label untouched,
		/// for a null node or an empty ProjectName.
		/// </summary>
		private bool SetRecentProjectInformation(LinkLabel linkLabel, XmlNode xmlNode)
		{
			if (xmlNode == null) { return false; }
			string value = xmlNode.Attributes["ProjectName"].Value;
			if (string.IsNullOrEmpty(value)) { return false; }
			// Cuts the extension and its dot from the name. With a three-character extension,
			// "demo.abc" (length 8) becomes Substring(0, 4), which is "demo". A name shorter than
			// the extension plus one throws instead.
			value = value.Substring(0, value.Length - PROJECT_EXTENSION.Length - 1);
			linkLabel.Text = value;
            tt_common.SetToolTip(linkLabel, xmlNode.Attributes["ProjectPath"].Value);
            // The link covers the whole text. Its Description carries the project path that
            // LinkClicked_OpenRecent later opens.
            LinkLabel.Link link = new LinkLabel.Link(0, value.Length);
			link.Description = xmlNode.Attributes["ProjectPath"].Value;
			linkLabel.Links.Clear();
			linkLabel.Links.Add(link);
			linkLabel.LinkColor = JalvirixOem.CorporativeColor;
			linkLabel.ForeColor = Color.DimGray;
			linkLabel.ActiveLinkColor = Color.DimGray;
			linkLabel.Visible = true;
			return true;
		}

		/// <summary>
		/// Starts a separate thread at below-normal priority, so the caller does not wait for the
		/// feed. Only a failure to start the thread is caught and logged here.
		/// </summary>
		private void LoadRSSFeed()
		{
			try
			{
				new Thread(LoadRSSThread)
				{
					Priority = ThreadPriority.BelowNormal
				}.Start();
			}
			catch (Exception ex)
			{
				JalvirixLog.WriteError(ex);
			}
		}

		/// <summary>
		/// Runs on the worker thread. Nothing is shown when news is turned off or the reader
		/// returns null.
		/// </summary>
		private void LoadRSSThread()
		{
			if (JalvirixOem.NewsAvailable)
			{
				List<RssNews> news = RssReader.Read(JalvirixOem.RSSFeed);
				if (news != null)
				{
					CreateRSSBlocks(p_rssNews, news);
				}
			}
		}

		/// <summary>
		/// Counts only the RssBlock children of the panel and ignores any other controls.
		/// </summary>
		private int CountRSSBlocks(Panel p)
		{
			int count = 0;
			foreach (object item in p.Controls)
			{
				if (item is RssBlock)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// "InitialLocation" holds "x,y,width,height" and defaults to "0,0,1280,1024". Holding
		/// Shift skips this method entirely, including JalvirixPaths.LoadPaths, so the form keeps
		/// its designer geometry.
		/// </summary>
		private void LoadConfigParams()
		{
			if ((ModifierKeys & Keys.Shift) != Keys.Shift)
			{
				try
				{
					string configParam = mConfig.GetConfigParam("InitialLocation", "0,0,1280,1024", "SW");
					// Convert.ToBoolean accepts only "True" or "False" in any case. Any other text
					// throws, and the catch below resets the geometry.
					bool maximized = Convert.ToBoolean(mConfig.GetConfigParam("Maximized", "True", "SW"));
					JalvirixPaths.LoadPaths(mConfig);
					if (!string.IsNullOrWhiteSpace(configParam))
					{
						Point location = new Point(0, 0);
						Size size = base.Size;
						// With fewer than two parts the location stays at (0,0). With fewer than
						// four parts the current size is kept.
						string[] locationParts = configParam.Split(',');
						int x = 0;
						int y = 0;
						if (locationParts.Length >= 2)
						{
							Screen[] allScreens = Screen.AllScreens;
							int maxRight = 0;
							int maxBottom = 0;
							// maxRight and maxBottom are the furthest right and bottom edges over all
							// screens' working areas. With two 1920x1080 screens side by side,
							// maxRight is 3840, and a saved X of 4000 falls back to 0. Negative
							// positions also fall back to 0. The size is not clamped.
							for (int i = 0; i < allScreens.Length; i++)
							{
								Screen screen = allScreens[i];
								if (screen.WorkingArea.X + screen.WorkingArea.Width > maxRight)
								{
									maxRight = screen.WorkingArea.X + screen.WorkingArea.Width;
								}
								if (screen.WorkingArea.Y + screen.WorkingArea.Height > maxBottom)
								{
									maxBottom = screen.WorkingArea.Y + screen.WorkingArea.Height;
								}
							}
							x = int.Parse(locationParts[0]);
							y = int.Parse(locationParts[1]);
							if (x < 0 || x > maxRight)
							{
								x = 0;
							}
							if (y < 0 || y > maxBottom)
							{
								y = 0;
							}
							location = new Point(x, y);
						}
						if (locationParts.Length >= 4)
						{
							size = new Size(int.Parse(locationParts[2]), int.Parse(locationParts[3]));
						}
						// The window is put into Normal state before size and location are set, so
						// they become its normal bounds. The Maximized flag below can still
						// maximize it over them.
						base.WindowState = FormWindowState.Normal;
						base.Size = size;
						base.Location = location;
					}
					if (!maximized)
					{
						base.WindowState = FormWindowState.Normal;
					}
					else
					{
						base.WindowState = FormWindowState.Maximized;
						base.StartPosition = FormStartPosition.Manual;
					}
				}
				catch (Exception ex)
				{
					// An unparsable number lands here, and the window falls back to 1280x1024 at
					// the origin.
					JalvirixLog.WriteError(ex);
					base.Size = new Size(1280, 1024);
					base.Location = new Point(0, 0);
				}
			}
		}

		/// <summary>
		/// Initialize runs only when analytics are enabled, but TrackScreen runs in every case,
		/// after a 100 ms sleep on the calling thread.
		/// </summary>
		private void InitializeAnalytics()
		{
			if (JalvirixOem.AnalyticsEnabled)
			{
				JalvirixAnalytics.Initialize();
			}
			Thread.Sleep(100);
			JalvirixAnalytics.TrackScreen(Name);
		}

		/// <summary>
		/// Writes the values that LoadConfigParams reads back. Holding Shift skips the save.
		/// </summary>
		private void StoreLocationAndSize()
		{
			if ((ModifierKeys & Keys.Shift) != Keys.Shift)
			{
				Point point = base.Location;
				Size size = base.Size;
				bool maximized = false;
				// Any state other than Normal, minimized included, stores RestoreBounds with
				// Maximized set to True. Example: a window maximized from 100,50 at 1024x768 saves
				// "100,50,1024,768" and "True".
				if (base.WindowState != FormWindowState.Normal)
				{
					maximized = true;
					point = base.RestoreBounds.Location;
					size = base.RestoreBounds.Size;
				}
				string configValue = string.Join(",", point.X, point.Y, size.Width, size.Height);
				mConfig.SaveConfigParam("InitialLocation", configValue, "SW");
				mConfig.SaveConfigParam("Maximized", maximized.ToString(), "SW");
				JalvirixPaths.SavePaths(mConfig);
				JalvirixAnalytics.SaveUserEnabledAnalytics(mConfig);
			}
		}

		private void b_Export_Click(object sender, EventArgs e)
		{
			// Opens the export dialog modally with the grid, the project and the project name.
			// Focus goes back to the grid when the dialog closes.
			Form form = new frmExport(dgv_signals, mProject, tb_projectName.Text)
			{
				StartPosition = FormStartPosition.CenterParent
			};
			form.ShowDialog();
			dgv_signals.Focus();
		}

        private void firmwareToolStripMenuItem_Click(object sender, EventArgs e)
		{
            frmFirmware frmFirmware = new frmFirmware(_mComm, connectedDevice, "", true)
            {
                StartPosition = FormStartPosition.CenterParent
            };
			frmFirmware.ShowDialog(this);

            if (frmFirmware.DialogResult == DialogResult.OK)
            {
                MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.transfer_complete, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // When the firmware dialog asks for a disconnect, the device list is rebuilt for the
            // current connection mode, the info grid is reset, and the device is disconnected
            // again.
            if (frmFirmware.needDisconnect && _mComm != null)
            {
                DisconnectFromDevice();
                _discoveredDevices.Clear();
                lb_devices.Items.Clear();
                if (rb_connectionIP.Checked)
                {
                    if (_mComm != null) { DiscoverDevices(); }
                }
                else if (_mComm != null) { AddCOMPorts(); }
                FillDeviceInformationDataGridWithDefault();
                DisconnectFromDevice();
            }
        }

		private void SelectDiagnosticView()
		{
			frmView frmView = new frmView
			{
				StartPosition = FormStartPosition.CenterParent
			};
			frmView.ShowDialog();
			// The chosen layout is applied only when the dialog closes with OK.
			if (frmView.DialogResult == DialogResult.OK)
			{
				SetDiagnosticLayout(frmView.DiagLayout, new EventArgs());
			}
		}

		private void b_signalsFontSize_MouseEnter(object sender, EventArgs e)
		{
			// On hover the button swaps to the inverted icon on a gray background; MouseLeave
			// restores the white version.
			b_signalsFontSize.BackColor = Color.DimGray;
			b_signalsFontSize.BackgroundImage = Properties.Resources.fontSize_invert;
		}

		private void b_signalsFontSize_MouseLeave(object sender, EventArgs e)
		{
			b_signalsFontSize.BackColor = Color.White;
			b_signalsFontSize.BackgroundImage = Properties.Resources.fontSize;
		}

		private void cb_configLicense_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The device's own license is used only while a device is connected and reports one.
			// Otherwise the selected index is set with a null license, and the signal counter is
			// recalculated in both cases.
			if (_mComm != null && _mComm.Connected && connectedDevice.appLicense != null)
			{
				mProject.SetManualLicense(cb_configLicense.SelectedIndex, connectedDevice.appLicense);
			}
			else
			{
				mProject.SetManualLicense(cb_configLicense.SelectedIndex, null);
			}
			UpdateSignalsCounter();
		}

		/// <summary>
		/// Dereferences _mComm, so it needs a comm object to exist.
		/// </summary>
		private void b_subConnect_MouseEnter(object sender, EventArgs e)
		{
			b_subConnect.BackColor = Color.White;
			if (_mComm.Connected)
			{
				b_subConnect.BackgroundImage = JalvirixOem.ConnectedTick;
			}
			else
			{
				b_subConnect.BackgroundImage = Properties.Resources.disabled;
			}
		}

		private void b_subConnect_MouseLeave(object sender, EventArgs e)
		{
			// Connected gets the connected color. While connecting only the background changes and
			// the image stays as it was. Disconnected gets its own color and the white icon.
			if (_mComm.Connected)
			{
				b_subConnect.BackgroundImage = Properties.Resources.tick_disabled;
				b_subConnect.BackColor = JalvirixOem.CorporativeColorConnected;
			}
			else
			{
				if (_mComm.IsConnecting)
				{
					b_subConnect.BackColor = JalvirixColors.SUB_WAITING;
				}
				else
				{
					b_subConnect.BackColor = JalvirixColors.SUB_DISCONNECTED;
					b_subConnect.BackgroundImage = Properties.Resources.disabled_white;
				}
			}
		}

		/// <summary>
		/// Matches a saved dock layout string against the full type names of the diagnostic forms
		/// and returns the existing instance. Any other string falls back to _frmDiagnosticSignals.
		/// </summary>
		private WeifenLuo.WinFormsUI.Docking.IDockContent GetContentFromPersistString(string persistString)
		{
			if (persistString == typeof(frmDiagnosticConsole).ToString())
			{
				return _frmDiagnosticConsole;
			}
			if (persistString == typeof(frmDiagnosticInternal).ToString())
			{
				return _frmDiagnosticInternal;
			}
			if (persistString == typeof(frmDiagnosticExternal).ToString())
			{
				return _frmDiagnosticExternal;
			}
			if (persistString == typeof(frmDiagnosticBox).ToString())
			{
				return _frmDiagnosticBox;
			}
			return _frmDiagnosticSignals;
		}

		private void dgv_signals_KeyDown(object sender, KeyEventArgs e)
		{
			// Delete works only when whole rows are selected and the project does not use fixed
			// rows.
			if (e.KeyCode == Keys.Delete && dgv_signals.SelectedRows.Count > 0 && !mProject.IsFixedRows())
			{
				DeleteSelectedRows();
			}
		}

		/// <summary>
		/// Column 0 holds each row's 1-based object number, and the object index is that number
		/// minus 1.
		/// </summary>
		private void DeleteSelectedRows()
		{
			isLoading = true;
			Cursor.Current = Cursors.WaitCursor;
			Application.DoEvents();
			List<DataGridViewRow> rowsToDelete = new List<DataGridViewRow>();
			// Rows are gathered from the selected cells without duplicates, so a row with only one
			// selected cell is deleted too.
			foreach (DataGridViewCell selectedCell in dgv_signals.SelectedCells)
			{
				if (!rowsToDelete.Exists((DataGridViewRow x) => x.Index == selectedCell.RowIndex))
				{
					rowsToDelete.Add(selectedCell.OwningRow);
				}
			}
			// Deleting from the highest number down keeps the lower numbers valid while later rows
			// are renumbered.
			rowsToDelete = rowsToDelete.AsEnumerable().OrderByDescending((DataGridViewRow x) => Convert.ToInt32(x.Cells[0].Value) - 1).ToList();
			foreach (DataGridViewRow item in rowsToDelete)
			{
				int objectIndex = Convert.ToInt32(item.Cells[0].Value) - 1;
				// A row the project does not allow to be removed is skipped without any message.
				if (mProject.IsRemovableRow(objectIndex))
				{
					mProject.DeleteObject(objectIndex);
					dgv_signals.Rows.Remove(item);
					// Each row numbered above the deleted object drops by one, in column 0 and in
					// the column after the internal columns. Example: rows 1 to 5, delete 2 and 4.
					// Deleting 4 turns 5 into 4; deleting 2 then turns 3 into 2 and 4 into 3,
					// leaving 1, 2, 3.
					foreach (DataGridViewRow laterRow in dgv_signals.Rows)
					{
						if (Convert.ToInt32(laterRow.Cells[0].Value) - 1 > objectIndex)
						{
							int newNumber = Convert.ToInt32(laterRow.Cells[0].Value) - 1;
							laterRow.Cells[0].Value = newNumber;
							laterRow.Cells[mProject.mInternal.GetInternalCols().Count].Value = newNumber;
						}
					}
				}
			}
			Cursor.Current = Cursors.Default;
			Application.DoEvents();
			UpdateSignalsCounter();
			string msg;
			// The first control in fl_specific_controls must be a Signals_Tab_Utils, or this cast
			// throws. A message is shown only when the post actions return true.
			if (mProject.RowModificationPostActions(out msg, (Signals_Tab_Utils)fl_specific_controls.Controls[0]))
			{
				MetroMessageBox.Show(Application.OpenForms[0], msg, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
		}

		private void b_loadXBL_Click(object sender, EventArgs e)
		{
			string xblPath = FileUtils.OpenFileDialog("", FileUtils.EDialogFilter.XblFiles, "Open file", false, "config_file");
			// An empty path means the dialog was cancelled.
			if (!string.IsNullOrEmpty(xblPath))
			{
				byte[] xBLData = File.ReadAllBytes(xblPath);
				LoadXBL(xBLData);
			}
		}

		private void LoadXBL(byte[] xBLData)
		{
			// mProject is passed by ref, so the call can replace the instance itself.
			JalvirixXBL.UpdateProjectInfoFromXBL(xBLData, ref mProject);
			// The config forms show what the XBL brought, as when a project opens.
			if (p_configInternal.Controls.Count > 0)
			{
				mProject.LoadInternalConfigOptions(p_configInternal.Controls[0]);
			}
			if (p_configExternal.Controls.Count > 0)
			{
				mProject.LoadExternalConfigOptions(p_configExternal.Controls[0]);
			}
			UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
		}

		private void b_configConversions_Click(object sender, EventArgs e)
		{
			// The lists given to the dialog are compared afterwards with separate snapshots taken
			// before it opened. Only a difference marks the project unsaved.
			List<Conversion> filters = mProject.mFilters.ToList();
			List<Conversion> operations = mProject.mOperations.ToList();
			List<Conversion> previousFilters = new List<Conversion>(mProject.mFilters.ToList());
			List<Conversion> previousOperations = new List<Conversion>(mProject.mOperations.ToList());
			using (frmConversions conversionsForm = new frmConversions(filters, operations))
			{
				conversionsForm.ShowDialog();
				if (conversionsForm.DialogResult == DialogResult.OK)
				{
					mProject.mFilters = conversionsForm.Filters;
					mProject.mOperations = conversionsForm.Operations;
					mProject.UpdateConversionIndexes();
					if (!filters.SequenceEqual(previousFilters) || !operations.SequenceEqual(previousOperations))
					{
						UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
					}
				}
			}
			// The signals grid is refreshed whatever the dialog returned, Cancel included.
			new EventHandler(UpdateSignalsGridView)("", e);
		}

		private void b_usbSettings_Click(object sender, EventArgs e)
		{
			// A project that was never saved is marked as needing a save before the dialog opens.
			if (saveProjectPath == null)
			{
				NeedSave = true;
			}
			using (frmUSBSettings usbSettingsForm = new frmUSBSettings(mProject.usbConfig, saveProjectPath, saveFileName, mProject, appMode))
			{
				// Every control change in the dialog sets valueFormChanged. The flag is cleared
				// just before showing, so it reflects only this dialog.
				CommonUtils.EventsChangedOnForm(usbSettingsForm, c_ControlChanged);
				valueFormChanged = false;
				usbSettingsForm.ShowDialog();
				if (usbSettingsForm.DialogResult == DialogResult.OK)
				{
					// An import replaces the whole project with the imported path and XBL data;
					// otherwise only the USB config is copied.
					if (usbSettingsForm.ImportProj)
					{
						ReplaceCurrentProject(usbSettingsForm.ImportPath, usbSettingsForm.XblData);
					}
					else
					{
						mProject.usbConfig = usbSettingsForm.Config;
					}
					if (valueFormChanged)
					{
						UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
					}
				}
			}
		}

		/// <summary>
		/// Shared by the USB settings and extra protocol dialogs. Each of them clears the flag
		/// before it opens.
		/// </summary>
		private void c_ControlChanged(object sender, EventArgs e)
		{
			valueFormChanged = true;
		}

		private void b_internalExtra_Click(object sender, EventArgs e)
		{
			if (saveProjectPath == null)
			{
				NeedSave = true;
			}
			using (frmExtraProtocol extraProtocolForm = new frmExtraProtocol(mProject.ExtraProtocol))
			{
				CommonUtils.EventsChangedOnForm(extraProtocolForm, c_ControlChanged);
				valueFormChanged = false;
				extraProtocolForm.ShowDialog();
				if (extraProtocolForm.DialogResult == DialogResult.OK)
				{
					// The new protocol value is stored before ManageExtraProtocol runs, so that
					// method sees it.
					mProject.ExtraProtocol = extraProtocolForm.ExtraProtocol;
					ManageExtraProtocol();
					if (valueFormChanged)
					{
						UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
					}
				}
			}
		}

		private void b_internalExtraSummary_Click(object sender, EventArgs e)
		{
			string msg = "";
			// Nothing opens when ExtraProtocol is 0. A failed PreXBLActions is logged, but the
			// summary is still shown.
			if (mProject.ExtraProtocol != 0)
			{
				if (!mProject.PreXBLActions(out msg))
				{
					JalvirixLog.WriteError(msg);
				}
				using (frmExtraSummary extraSummaryForm = new frmExtraSummary(mProject))
				{
					extraSummaryForm.ShowDialog();
					return;
				}
			}
		}

		private void lb_devices_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lb_devices.SelectedIndex != -1)
			{
				// In IP mode the list index also indexes _discoveredDevices, and the text box
				// shows the device's IP with the project's port. In serial mode the port is
				// queried directly.
				if (rb_connectionIP.Checked)
				{
					FillDeviceInformationDataGrid(_discoveredDevices[lb_devices.SelectedIndex]);
					tb_connectionDevice.Text = TypeUtils.ConvertIPPortToString(_discoveredDevices[lb_devices.SelectedIndex].ip, mProject.ConnectionPort);
				}
				else
				{
					GetInfoOnThisComPort(lb_devices.SelectedItem.ToString());
					tb_connectionDevice.Text = lb_devices.SelectedItem.ToString();
				}
			}
		}

		private void GetInfoOnThisComPort(string comPort)
		{
			// Starts an empty device list and drops any current connection before querying the
			// port.
			_discoveredDevices = new List<DiscoveredDevice>();
			if (_mComm.Connected)
			{
				DisconnectFromDevice();
			}
			if (!_mComm.GetComPortInformation(comPort, out COMPortError result))
			{
				string message = null;
				// Only a port that is in use or disconnected gets a message; other errors go by
				// without one.
				if (result == COMPortError.COMPort_AlreadyInUse)
				{
					message = string.Format(Properties.Resources.message_portCheckUsed, comPort);
				}
				else if (result == COMPortError.COMPort_Disconnected)
				{
					message = Properties.Resources.message_unableConnectUnknown + " -1";
				}
				if (!string.IsNullOrEmpty(message) && Application.OpenForms.Count > 0)
				{
					MetroMessageBox.Show(Application.OpenForms[0], message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			Cursor.Current = Cursors.WaitCursor;
			// After a 500 ms wait the link is closed. The first entry in _discoveredDevices, if
			// there is one by then, fills the info grid; otherwise the defaults are shown.
			Thread.Sleep(500);
			DisconnectFromDevice();
			if (_discoveredDevices.Count > 0)
			{
				DiscoveredDevice device = _discoveredDevices[0];
				FillDeviceInformationDataGrid(device);
			}
			else
			{
				FillDeviceInformationDataGridWithDefault();
			}
			_mComm.Discovering = false;
			Cursor.Current = Cursors.Default;
		}

		private void AddCOMPorts()
		{
			// Replaces the list contents with the serial port names found.
			string[] ports = V6CommObject.DiscoverSerialPorts();
			lb_devices.Items.Clear();
			foreach (string item in ports)
			{
				lb_devices.Items.Add(item);
			}
		}

		private void b_refresh_Click(object sender, EventArgs e)
		{
			lb_devices.Items.Clear();
			_discoveredDevices = new List<DiscoveredDevice>();
			// With no comm object the list simply stays empty, and the info grid is reset either
			// way.
			if (rb_connectionIP.Checked)
			{
				if (_mComm != null) { DiscoverDevices(); }
			}
			else
			{
				if (_mComm != null) { AddCOMPorts(); }
			}
			FillDeviceInformationDataGridWithDefault();
		}

		private void tb_connectionDevice_KeyDown(object sender, KeyEventArgs e)
		{
			// Any key in the device box drops the list selection, so the info grid returns to its
			// defaults.
			if (lb_devices.SelectedIndex >= 0)
			{
				lb_devices.ClearSelected();
				FillDeviceInformationDataGridWithDefault();
			}
		}

		private void LinkClicked_OpenRecent(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string projectPath = e.Link.Description;
			LoadProject(projectPath);
		}

		private void b_signalsConfig_Click(object sender, EventArgs e)
		{
			EditSignalsColumns();
		}

		private void dgv_signals_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			// Cancelling here handles the error, so the grid does not show its own error dialog
			// for it.
			e.Cancel = true;
		}

		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Form form = JalvirixOem.About;
			form.StartPosition = FormStartPosition.CenterParent;
			form.ShowDialog();
		}

		private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The updater starts only when SaveProject returns true.
			if (SaveProject())
			{
				JalvirixUpdater.Start(JalvirixOem.UpdateURL, true);
			}
		}

		private void lb_devices_DrawItem(object sender, DrawItemEventArgs e)
		{
			try
			{
				// The item height grows to fit the font and never shrinks.
				if (lb_devices.ItemHeight < e.Font.Height)
				{
					lb_devices.ItemHeight = e.Font.Height;
				}
				e.DrawBackground();
				ListBox listBox = (ListBox)sender;
				TextFormatFlags flags = TextFormatFlags.EndEllipsis;
				if (rb_connectionUSB.Checked)
				{
					TextRenderer.DrawText(e.Graphics, listBox.Items[e.Index].ToString(), e.Font, e.Bounds, e.ForeColor, flags);
				}
				else
				{
					// In IP mode an index outside _discoveredDevices draws nothing. A device that
					// fails CheckDeviceMatches is drawn in red.
					if (_discoveredDevices.Count == 0 || e.Index < 0 || e.Index >= _discoveredDevices.Count)
					{
						return;
					}
					Color foreColor;
					if (!mProject.CheckDeviceMatches(_discoveredDevices, ConnMode.TCP, _discoveredDevices[e.Index].ip))
					{
						foreColor = Color.Red;
					}
					else
					{
						foreColor = e.ForeColor;
					}
					TextRenderer.DrawText(e.Graphics, listBox.Items[e.Index].ToString(), e.Font, e.Bounds, foreColor, flags);
				}
				e.DrawFocusRectangle();
			}
			catch (Exception ex)
			{
				// Any drawing error is logged and the list is emptied.
				JalvirixLog.WriteError("Error on lb_devices_DrawItem: " + ex.Message);
				lb_devices.Items.Clear();
			}
		}

		private void dgv_signals_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
		{
			// Cancels the delete when the project uses fixed rows, or when any selected row is not
			// removable.
			if (mProject.IsFixedRows())
			{
				e.Cancel = true;
			}
			List<DataGridViewRow> selectedRows = dgv_signals.SelectedRows.Cast<DataGridViewRow>().ToList();
			foreach (DataGridViewRow row in selectedRows)
			{
				if (!mProject.IsRemovableRow(row.Index))
				{
					e.Cancel = true;
					break;
				}
			}
		}

		private void dgv_signals_MouseClick(object sender, MouseEventArgs e)
		{
			// A click on empty grid space moves focus to the grid's parent.
			if (dgv_signals.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.None)
			{
				dgv_signals.Parent.Focus();
			}
		}

		private void dgv_signals_MouseLeave(object sender, EventArgs e)
		{
			// Leaving the grid hides its tooltip and clears every tooltip registered on
			// tt_signals.
			tt_signals.Hide(dgv_signals);
			tt_signals.RemoveAll();
		}

		private void tb_configIP_Validated(object sender, EventArgs e)
		{
			// Mono validates every control on close: an IP the user did not edit changes nothing.
			if (!tb_configIP.Modified)
			{
				return;
			}
			// Clearing Modified means a later validation without a new edit returns early.
			tb_configIP.Modified = false;
			if (mProject.ChangedIPDetected(tb_configIP.Text))
			{
				// Config options are reloaded when the project takes the edited IP. The
				// external panel may hold no control.
				if (p_configInternal.Controls.Count > 0)
				{
					mProject.LoadInternalConfigOptions(p_configInternal.Controls[0]);
				}
				if (p_configExternal.Controls.Count > 0)
				{
					mProject.LoadExternalConfigOptions(p_configExternal.Controls[0]);
				}
			}
			// Any edited IP marks the project unsaved, even when ChangedIPDetected returns false.
			UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
		}

		private void tb_configPwd_TextChanged(object sender, EventArgs e)
		{
			// Teal marks a password that passes CheckPasswordIntegrity and red one that fails.
			// Either way every change marks the project unsaved.
			if (CheckPasswordIntegrity(tb_configPwd.Text))
			{
				tb_configPwd.Style = MetroFramework.MetroColorStyle.Teal;
			}
			else
			{
				tb_configPwd.Style = MetroFramework.MetroColorStyle.Red;
			}
			UpdateNeedSaveStatus(ct_mainControlTab.SelectedTab, true);
		}

		private void tb_configName_Validating(object sender, CancelEventArgs e)
		{
			// The limit counts bytes, not characters. Cancelling keeps focus in the box until the
			// name fits.
			if (!TypeUtils.CheckByteLength(tb_configName.Text, MAX_LENGHT_CAPTION))
			{
				MetroMessageBox.Show(this, Properties.Resources.message_invalidTextLength, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				e.Cancel = true;
			}
		}
    }
}
