/*
 * Pairs a KNX object list with a BACnet client object list so that one grid row is one KNX object
 * and one BACnet object. Both lists are kept in step by index and ordered by configID. Grid edits
 * (populate, insert, delete, move, import) always change both lists together, then renumber or
 * re-sort them so list position and configID agree again. Before an XBL export, PreXBLActions
 * builds the enabled sublists and cross-links them through externalID, then builds the conversion
 * table. CheckProject runs license counts and per-row flag checks. BACnet form events add, replace
 * or remove devices and keep one virtual "Comm Error" row pair per device. Monitor lines prefixed
 * "0KX:" or "1BC:" are built and parsed against the enabled sublists.
 */
using QuameTix.Properties;
using MetroFramework;
using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
namespace QuameTix
{
	internal class JalvirixProjectKNXBACnet : JalvirixProject
	{
		/// <summary>
		/// KNX side of the project; its _knxObjects list is indexed in step with
		/// mExternal._bacObjects.
		/// </summary>
		private InternalKNX mInternal;

		/// <summary>
		/// BACnet side; created with INTERNAL_PROTOCOLS.KNX as its partner protocol.
		/// </summary>
		private ExternalBacNet mExternal;

		/// <summary>
		/// Error codes returned by CheckLicense and matched by CheckProject to pick the message and
		/// the limit it reports.
		/// </summary>
		private const string ERROR_MAXOBJECTS = "MAXOBJECTS";

		private const string ERROR_MAXGA = "MAXGA";

		private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";

		/// <summary>
		/// Gate for UpdateProjectLicense: tier limits are applied only while this is 0.
		/// </summary>
		private int licenseType;

		private List<BACNetSrvObject> bacObjectsForRestore;

		public const int MAX_LENGTH_STATETEXT = 24;

		public const int MAX_LENGTH_STRING = 32;

		public const int MAX_LENGTH_PWD = 20;

		/// <summary>
		/// Communication object kept by InitializeComms and later handed to the BACnet form in
		/// LoadExternalConfigOptions.
		/// </summary>
		private SelroTor _mComm;

		/// <summary>
		/// Fixed to IBOX_KNX_BAC; the setter ignores any value assigned.
		/// </summary>
		public override CompID CompatibilityID
		{
			get
			{
				return CompID.IBOX_KNX_BAC;
			}
			set
			{
			}
		}

		public override event EventHandler UpdateSignalsGridView;

		public override event EventHandler UpdateThisSignalGridView;

		public override event EventHandler UpdateNeedSave;

		public override event EventHandler AutoEnumColMainHandler;

		public override event EventHandler AutoEnumKNXColMainHandler;

		public override event EventHandler StopUpdateSignalsGridView;

		public JalvirixProjectKNXBACnet(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external)
			: base(_internal, _external)
		{
			// The handlers are subscribed here, so grid refresh and auto-enumeration requests
			// raised by either protocol object reach this project's public events.
			mInternal = new InternalKNX();
			mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
			mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
			mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
			bacObjectsForRestore = new List<BACNetSrvObject>();
			mExternal = new ExternalBacNet(INTERNAL_PROTOCOLS.KNX);
			mExternal.UpdateObjectInDataGridView += UpdateThisSignal;
			mExternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;
			oemCodes.Add(0);
			oemCodes.Add(2);
		}

		/// <summary>
		/// Forwards the KNX auto-enumeration request unchanged to AutoEnumKNXColMainHandler.
		/// </summary>
		private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
		{
			AutoEnumKNXColMainHandler.Invoke(sender, e);
		}

		public override void ParseInternalProtocol(XmlNode node)
		{
			mInternal.ParseProtocol(node);
		}

		public override void ParseExternalProtocol(XmlNode node)
		{
			mExternal.ParseProtocol(node);
		}

		public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
		{
			return mInternal.GetXMLProtocol(node, xDoc);
		}

		public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
		{
			return mExternal.GetXMLProtocol(node, xDoc);
		}

		/// <summary>
		/// Loads a legacy INI plus signal file: the physical address comes from key "PhyAdd" in
		/// section "EIB", and an empty string is passed as the default when the key is missing. The
		/// three keys get fixed values before the KNX objects are parsed.
		/// </summary>
		public override void ParseInternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
		{
			mInternal.physicalAddress = JalvirixKNX.ConvertStringToPhysicalKNXAddress(iniFile.IniReadValue("EIB", "PhyAdd", ""));
			mInternal.key1 = "0001";
			mInternal.key2 = "0002";
			mInternal.key3 = "0003";
			mInternal.ParseKNXObjectsFromV4(signalsFile, externalName);
		}

		/// <summary>
		/// Nothing is read for the BACnet side from the legacy format.
		/// </summary>
		public override void ParseExternalProtocolFromV4(JalvirixINI iniFile, string signalsFile, string externalName)
		{
		}

		public override XBLNode CreateInternalXBLNode()
		{
			return mInternal.CreateInternalXBLNode();
		}

		public override XBLNode CreateExternalXBLNode()
		{
			return mExternal.CreateExternalXBLNode();
		}

		/// <summary>
		/// Builds the enabled sublists used by the XBL export and by monitoring, and cross-links
		/// them. A row is taken only when its KNX object is comm-enabled and its BACnet object's
		/// device is enabled. Non-virtual rows go to _enabledBacObjects, and virtual rows go to
		/// _enabledVirtualBacObjects. Each KNX externalID finally holds the position of its partner
		/// in the BACnet list, and each BACnet externalID holds the position of its KNX partner.
		/// </summary>
		public override void PreXBLActions()
		{
			mInternal._enabledKnxObjects = new List<KNXComObject>();
			mExternal._enabledBacObjects = new List<BACNetClientObject>();
			mExternal._enabledVirtualBacObjects = new List<BACNetClientObject>();
			mExternal._enabledBacDevices = new List<BACnetDevice>();
			for (int i = 0; i < mInternal._knxObjects.Count; i++)
			{
				// Uses index i on both lists, so this relies on _bacObjects[i] being the partner
				// of _knxObjects[i].
				if (mInternal._knxObjects[i].commEnabled && !mInternal._knxObjects[i].isVirtual && mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
				{
					KNXComObject value = mInternal._knxObjects[i];
					BACNetClientObject value2 = mExternal._bacObjects[i];
					// Counts are read before the Add calls, so each externalID is the index its
					// partner will get. For example, the third accepted non-virtual pair links KNX
					// index 2 with BACnet index 2.
					value2.externalID = (short)mInternal._enabledKnxObjects.Count;
					value.externalID = (short)mExternal._enabledBacObjects.Count;
					mExternal._enabledBacObjects.Add(value2);
					mInternal._enabledKnxObjects.Add(value);
				}
				else if (mInternal._knxObjects[i].commEnabled && mInternal._knxObjects[i].isVirtual && mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
				{
					KNXComObject value3 = mInternal._knxObjects[i];
					// A virtual KNX object points into the virtual BACnet list, while the virtual
					// BACnet object points back at the KNX object just added (Count - 1).
					value3.externalID = mExternal._enabledVirtualBacObjects.Count;
					mInternal._enabledKnxObjects.Add(value3);
					BACNetClientObject value4 = mExternal._bacObjects[i];
					value4.externalID = (short)mInternal._enabledKnxObjects.Count - 1;
					mExternal._enabledVirtualBacObjects.Add(value4);
				}
			}
			// Second pass: each BACnet entry is made to point back at position j of its KNX
			// partner. Virtual KNX entries then get externalID -1, so they no longer reference any
			// BACnet list.
			for (int j = 0; j < mInternal._enabledKnxObjects.Count; j++)
			{
				int num = mInternal._enabledKnxObjects[j].externalID;
				if (num != -1 && !mInternal._enabledKnxObjects[j].isVirtual)
				{
					BACNetClientObject value5 = mExternal._enabledBacObjects[num];
					value5.externalID = (short)j;
					mExternal._enabledBacObjects[num] = value5;
				}
				else if (num != -1 && mInternal._enabledKnxObjects[j].isVirtual)
				{
					BACNetClientObject value6 = mExternal._enabledVirtualBacObjects[num];
					value6.externalID = (short)j;
					mExternal._enabledVirtualBacObjects[num] = value6;
					KNXComObject value7 = mInternal._enabledKnxObjects[j];
					value7.externalID = -1;
					mInternal._enabledKnxObjects[j] = value7;
				}
			}
			// The device array and BACnet list are rebuilt here. The next loop uses each BACnet
			// entry's externalID (its KNX position) to point the KNX partner at the BACnet entry's
			// current position k. The link therefore survives any reordering of
			// _enabledBacObjects.
			mExternal.MountDevicesArray();
			mExternal.SortBACObjectsArray();
			for (int k = 0; k < mExternal._enabledBacObjects.Count; k++)
			{
				int num2 = mExternal._enabledBacObjects[k].externalID;
				if (num2 != -1)
				{
					KNXComObject value8 = mInternal._enabledKnxObjects[num2];
					value8.externalID = (short)k;
					mInternal._enabledKnxObjects[num2] = value8;
				}
			}
			// Each virtual BACnet object is the error signal of its device. The device's
			// errExternalID receives that object's KNX position, using devIndex as an index into
			// _enabledBacDevices, which must already be filled by MountDevicesArray.
			for (int l = 0; l < mExternal._enabledVirtualBacObjects.Count; l++)
			{
				int devIndex = mExternal._enabledVirtualBacObjects[l].devIndex;
				BACnetDevice value9 = mExternal._enabledBacDevices[devIndex];
				value9.errExternalID = mExternal._enabledVirtualBacObjects[l].externalID;
				mExternal._enabledBacDevices[devIndex] = value9;
			}
			// Runs last, because it reads the externalID links fixed above.
			CreateConversionsTable();
		}

		/// <summary>
		/// Assigns each enabled object a conversionID: the entry returned by
		/// JalvirixConversion.CreateConversionList, or 255 when the object has no filters or
		/// operations. Both sides append to the same activeConversions list.
		/// </summary>
		private void CreateConversionsTable()
		{
			activeConversions = new List<Conversion>();
			activeMappings = new List<RemapLUT>();
			for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
			{
				int num = 255;
				if (mInternal._enabledKnxObjects[i].filterIDs.Count > 0 || mInternal._enabledKnxObjects[i].operationIDs.Count > 0)
				{
					num = JalvirixConversion.CreateConversionList(mInternal._enabledKnxObjects[i].filterIDs, mInternal._enabledKnxObjects[i].operationIDs, mFilters, mOperations, activeConversions);
				}
				KNXComObject value = mInternal._enabledKnxObjects[i];
				value.conversionID = (short)num;
				mInternal._enabledKnxObjects[i] = value;
			}
			for (int j = 0; j < mExternal._enabledBacObjects.Count; j++)
			{
				int num2 = 255;
				// externalID was set by PreXBLActions to the KNX partner's position in
				// _enabledKnxObjects.
				int externalID = mExternal._enabledBacObjects[j].externalID;
				// A BACnet object also gets a list built when only its KNX partner has filters. In
				// that case the list is still built from the BACnet object's own filter and
				// operation IDs.
				if (mExternal._enabledBacObjects[j].filterIDs.Count > 0 || mExternal._enabledBacObjects[j].operationIDs.Count > 0 || mInternal._enabledKnxObjects[externalID].filterIDs.Count > 0)
				{
					num2 = JalvirixConversion.CreateConversionList(mExternal._enabledBacObjects[j].filterIDs, mExternal._enabledBacObjects[j].operationIDs, mFilters, mOperations, activeConversions);
				}
				BACNetClientObject value2 = mExternal._enabledBacObjects[j];
				value2.conversionID = (short)num2;
				mExternal._enabledBacObjects[j] = value2;
			}
		}

		/// <summary>
		/// After export, the KNX list is put back in configID order.
		/// </summary>
		public override void PostXBLActions()
		{
			mInternal._knxObjects = (from x in mInternal._knxObjects
			orderby x.configID
			select x).ToList();
		}

		/// <summary>
		/// Reads the BACnet parameters from the fourth XBL element. A missing element or a failed
		/// cast is logged and reported as false.
		/// </summary>
		public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
		{
			try
			{
				mExternal.UpdateBACNetParametersFromXBL((XBLNode)XBLInfo[3]);
				return true;
			}
			catch (Exception e)
			{
				JalvirixLog.WriteError(e);
				return false;
			}
		}

		/// <summary>
		/// Maps a numeric license tier to limits. For example, "600" gives 600 KNX objects, 600
		/// group addresses, 1200 associations and 600 BACnet objects; tier 100 still allows 250
		/// BACnet objects. Any other number sets both object limits to -1, which CheckLicense
		/// treats as no limit, and leaves the GA and association limits unchanged. Convert.ToInt32
		/// runs before the licenseType check, so non-numeric text throws even when no limits would
		/// be set.
		/// </summary>
		public override void UpdateProjectLicense(string appLicense)
		{
			int num = Convert.ToInt32(appLicense);
			if (licenseType != 0)
			{
				return;
			}
			switch (num)
			{
			case 100:
				mInternal.maxObjects = 100;
				mInternal.maxGAddress = 100;
				mInternal.maxAssociations = 200;
				mExternal.maxObjects = 250;
				break;
			case 250:
				mInternal.maxObjects = 250;
				mInternal.maxGAddress = 250;
				mInternal.maxAssociations = 500;
				mExternal.maxObjects = 250;
				break;
			case 600:
				mInternal.maxObjects = 600;
				mInternal.maxGAddress = 600;
				mInternal.maxAssociations = 1200;
				mExternal.maxObjects = 600;
				break;
			case 1200:
				mInternal.maxObjects = 1200;
				mInternal.maxGAddress = 1200;
				mInternal.maxAssociations = 2400;
				mExternal.maxObjects = 1200;
				break;
			case 3000:
				mInternal.maxObjects = 3000;
				mInternal.maxGAddress = 3000;
				mInternal.maxAssociations = 6000;
				mExternal.maxObjects = 3000;
				break;
			default:
				mInternal.maxObjects = -1;
				mExternal.maxObjects = -1;
				break;
			}
		}

		/// <summary>
		/// Manual choices 1 to 3 set only the object limits on both sides (100, 500, 3000). Any
		/// other index clears them to -1 and, when a device license string is given, reapplies its
		/// tier through UpdateProjectLicense.
		/// </summary>
		public override void SetManualLicense(int selectedIndex, string deviceLicense)
		{
			switch (selectedIndex)
			{
			case 1:
				mInternal.maxObjects = 100;
				mExternal.maxObjects = 100;
				break;
			case 2:
				mInternal.maxObjects = 500;
				mExternal.maxObjects = 500;
				break;
			case 3:
				mInternal.maxObjects = 3000;
				mExternal.maxObjects = 3000;
				break;
			default:
				mInternal.maxObjects = -1;
				mExternal.maxObjects = -1;
				if (deviceLicense != null)
				{
					UpdateProjectLicense(deviceLicense);
				}
				break;
			}
		}

		/// <summary>
		/// Counts every comm-enabled KNX object, virtual ones included, regardless of device state.
		/// </summary>
		public override int GetActiveSignals()
		{
			int num = 0;
			foreach (KNXComObject knxObject in mInternal._knxObjects)
			{
				if (knxObject.commEnabled)
				{
					num++;
				}
			}
			return num;
		}

		public override int GetMaxSignals()
		{
			return mInternal.maxObjects;
		}

		/// <summary>
		/// Returns the same GA and association limits UpdateProjectLicense applies for each tier,
		/// or "-" for unknown tiers. Non-numeric input throws from Convert.ToInt32.
		/// </summary>
		internal static string GetLicenseComment(string license)
		{
			switch (Convert.ToInt32(license))
			{
			case 100:
				return "Max GA=100 / Max Associations=200";
			case 250:
				return "Max GA=250 / Max Associations=500";
			case 600:
				return "Max GA=600 / Max Associations=1200";
			case 1200:
				return "Max GA=1200 / Max Associations=2400";
			case 3000:
				return "Max GA=3000 / Max Associations=6000";
			default:
				return "-";
			}
		}

		private void UpdateSignals(object sender, EventArgs e)
		{
			UpdateSignalsGridView("", e);
		}

		private void UpdateThisSignal(object sender, EventArgs e)
		{
			// The sender must be a CellModification; any other sender makes the cast throw.
			CellModification sender2 = (CellModification)sender;
			UpdateThisSignalGridView(sender2, e);
		}

		private void AutoEnumRegistersHandler(object sender, EventArgs e)
		{
			AutoEnumColMainHandler(sender, e);
		}

		/// <summary>
		/// Builds one grid row per object: KNX columns, then BACnet columns, then the conversion
		/// cell. Rows whose BACnet device is disabled are drawn in the disabled fore color. If any
		/// step throws, an error box is shown and an empty list is returned instead of a partial
		/// one.
		/// </summary>
		public override List<DataGridViewRow> PopulateSignalsGridView()
		{
			List<DataGridViewRow> list2 = new List<DataGridViewRow>();
			try
			{
				for (int i = 0; i < mInternal.objectsCount; i++)
				{
					DataGridViewRow dataGridViewRow = new DataGridViewRow();
					mInternal.PopulateRow(ref dataGridViewRow, i);
					mExternal.PopulateRow(ref dataGridViewRow, i);
					PopulateExtraParameters(ref dataGridViewRow, i);
					Color foreColor;
					if (!mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
					{
						foreColor = JalvirixColors.FORE_CELL_DISABLED;
					}
					else
					{
						foreColor = JalvirixColors.FORE_CELL_ENABLED;
					}
					foreach (DataGridViewCell cell in dataGridViewRow.Cells)
					{
						// Virtual rows get the virtual back color. Other rows turn white only when
						// the second cell's value converts to true; otherwise the cell's existing
						// back color is kept.
						if (mInternal._knxObjects[i].isVirtual)
						{
							cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
						}
						else if (Convert.ToBoolean(dataGridViewRow.Cells[1].Value))
						{
							cell.Style.BackColor = Color.White;
						}
						cell.Style.ForeColor = foreColor;
					}
					list2.Add(dataGridViewRow);
					// The row object is already in the list, so the read-only changes made here
					// apply to the stored row.
					dataGridViewRow = CheckThisRowSpecific(dataGridViewRow, -1, list2.Count - 1);
				}
				return list2;
			}
			catch (Exception ex2)
			{
				Exception ex = ex2;
				MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_errorDataGrid + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				list2.Clear();
				return list2;
			}
		}

		/// <summary>
		/// Cell 0 holds the 1-based row number, so row "5" maps to object index 4. Fixed rows lock
		/// the KNX type and flag columns, several BACnet columns and the conversion cell. The
		/// conversion cell sits right after both protocols' columns. The listening and sending
		/// columns are always left editable.
		/// </summary>
		public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
		{
			int index = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;
			if (mInternal._knxObjects[index].isFixed)
			{
				dataGridViewRow.Cells[mInternal.COL_DPT].ReadOnly = true;
				dataGridViewRow.Cells[mInternal.COL_U].ReadOnly = true;
				dataGridViewRow.Cells[mInternal.COL_T].ReadOnly = true;
				dataGridViewRow.Cells[mInternal.COL_RI].ReadOnly = true;
				dataGridViewRow.Cells[mInternal.COL_W].ReadOnly = true;
				dataGridViewRow.Cells[mInternal.COL_R].ReadOnly = true;
				dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
				dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEVINDEX].ReadOnly = true;
				dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INSTANCE].ReadOnly = true;
				dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TYPE].ReadOnly = true;
				dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
			}
			dataGridViewRow.Cells[mInternal.COL_LISTENING].ReadOnly = false;
			dataGridViewRow.Cells[mInternal.COL_SENDING].ReadOnly = false;
			return dataGridViewRow;
		}

		private void PopulateExtraParameters(ref DataGridViewRow row, int i)
		{
			// The first cell created here is replaced immediately by the initialised one below.
			DataGridViewTextButtonCell dataGridViewTextButtonCell = new DataGridViewTextButtonCell();
			dataGridViewTextButtonCell = new DataGridViewTextButtonCell
			{
				ButtonClickHandler = delegate(object o, TextButton.TextButtonEventArgs e)
				{
					// The row number is read again from the grid at click time, not taken from the
					// captured i, so the dialog edits the row that is selected now. The cell's
					// grid is reached as the parent of the clicked control's parent.
					DataGridViewCell dataGridViewCell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
					i = Convert.ToInt32(dataGridViewCell.OwningRow.Cells[0].Value) - 1;
					ConversionObject conversionObject = JalvirixConversion.GetConversionObject(mInternal._knxObjects[i]);
					ConversionObject conversionObject2 = JalvirixConversion.GetConversionObject(mExternal._bacObjects[i]);
					using (frmSelectConversion frmSelectConversion = new frmSelectConversion(mFilters, mOperations, conversionObject, conversionObject2, INTERNAL_PROTOCOLS.KNX, EXTERNAL_PROTOCOLS.BACNET))
					{
						frmSelectConversion.ShowDialog();
						if (frmSelectConversion.saveResults)
						{
							// Only when the dialog is saved are the edited conversions written
							// back into both list entries. The cell text becomes "Enabled" when
							// either side has any filter or operation, and "-" otherwise.
							mInternal._knxObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[i], frmSelectConversion.InternalObject);
							mExternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._bacObjects[i], frmSelectConversion.ExternalObject);
							if (frmSelectConversion.InternalObject.filterIDs.Count != 0 || frmSelectConversion.InternalObject.operationIDs.Count != 0)
							{
								e.Text = "Enabled";
							}
							else if (frmSelectConversion.ExternalObject.filterIDs.Count != 0 || frmSelectConversion.ExternalObject.operationIDs.Count != 0)
							{
								e.Text = "Enabled";
							}
							else
							{
								e.Text = "-";
							}
							UpdateNeedSave("", e);
						}
						// Marked handled whether or not the dialog was saved.
						e.Handled = true;
					}
				}
			};
			if (mInternal._knxObjects[i].filterIDs.Count != 0 || mInternal._knxObjects[i].operationIDs.Count != 0)
			{
				dataGridViewTextButtonCell.Value = "Enabled";
			}
			else if (mExternal._bacObjects[i].filterIDs.Count != 0 || mExternal._bacObjects[i].operationIDs.Count != 0)
			{
				dataGridViewTextButtonCell.Value = "Enabled";
			}
			else
			{
				dataGridViewTextButtonCell.Value = "-";
			}
			row.Cells.Add(dataGridViewTextButtonCell);
			// Virtual rows show the conversion state but cannot be edited.
			if (mInternal._knxObjects[i].isVirtual)
			{
				dataGridViewTextButtonCell.ReadOnly = true;
			}
		}

		/// <summary>
		/// Splits a grid row into its KNX part (columns 0 to columnsInternal - 1) and its BACnet
		/// part, then saves each part into the object at the row's 1-based number minus one. Cells
		/// are cloned because a cell already in one row cannot be added to another. Each Value is
		/// copied explicitly onto its clone.
		/// </summary>
		public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
		{
			DataGridViewRow dataGridViewRow = new DataGridViewRow();
			int index = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
			for (int i = 0; i < columnsInternal; i++)
			{
				DataGridViewCell dataGridViewCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
				dataGridViewCell.Value = oldDataRow.Cells[i].Value;
				dataGridViewRow.Cells.Add(dataGridViewCell);
			}
			mInternal.SaveThisRow(dataGridViewRow, index);
			dataGridViewRow = new DataGridViewRow();
			for (int j = columnsInternal; j < columnsInternal + columnsExternal; j++)
			{
				DataGridViewCell dataGridViewCell2 = (DataGridViewCell)oldDataRow.Cells[j].Clone();
				dataGridViewCell2.Value = oldDataRow.Cells[j].Value;
				dataGridViewRow.Cells.Add(dataGridViewCell2);
			}
			mExternal.SaveThisRow(dataGridViewRow, index);
		}

		/// <summary>
		/// With indexRow -1 or an empty project, a default pair is appended with configID equal to
		/// the current count and a populated row is returned. PopulateRow takes the other side's
		/// count, which is equal because both counts were just incremented. Otherwise a pair is
		/// inserted after indexRow, both lists are re-sorted, and an empty row is returned.
		/// </summary>
		public override DataGridViewRow CreateNewRow(int indexRow = -1)
		{
			DataGridViewRow dataGridViewRow = new DataGridViewRow();
			if (indexRow == -1 || mInternal._knxObjects.Count == 0)
			{
				mInternal.CreateKNXObject(mInternal._knxObjects.Count, mInternal._knxObjects.Count, "1.001: switch", "", false, true, false, false, true, true, 3, 0, null, "", false, false, false, "", -1, false);
				mInternal.objectsCount++;
				mExternal.CreateBACnetObject(mExternal._bacObjects.Count, mExternal._bacObjects.Count, -1, BACNetType.AI, -1, false, false, false, false);
				mExternal.objectsCount++;
				dataGridViewRow = new DataGridViewRow();
				mInternal.PopulateRow(ref dataGridViewRow, mExternal.objectsCount - 1);
				mExternal.PopulateRow(ref dataGridViewRow, mInternal.objectsCount - 1);
				PopulateExtraParameters(ref dataGridViewRow, mInternal.objectsCount - 1);
			}
			else
			{
				// Shifts the later configIDs up by one before the new pair takes configID one past
				// the object at indexRow. The sorts below then move the new pair into its slot.
				mInternal.IncrementIdxConfig(indexRow, 1);
				mExternal.IncrementIdxConfig(indexRow, 1);
				int num = mInternal._knxObjects[indexRow].configID + 1;
				mInternal.CreateKNXObject(num, num, "1.001: switch", "", false, true, false, false, true, true, 3, 0, null, "", false, false, false, "", -1, false);
				mInternal.objectsCount++;
				mExternal.CreateBACnetObject(num, num, -1, BACNetType.AI, -1, false, false, false, false);
				mExternal.objectsCount++;
				mInternal._knxObjects = (from x in mInternal._knxObjects
				orderby x.configID
				select x).ToList();
				mExternal._bacObjects = (from x in mExternal._bacObjects
				orderby x.configID
				select x).ToList();
				dataGridViewRow = new DataGridViewRow();
			}
			return dataGridViewRow;
		}

		/// <summary>
		/// Inserts count default pairs after indexRow; nothing happens when indexRow is -1. For
		/// example, if the object at indexRow has configID 4 and count is 3, the new pairs get
		/// configIDs 5, 6 and 7.
		/// </summary>
		public override void CreateRows(int count, int indexRow = -1)
		{
			if (indexRow != -1)
			{
				mInternal.IncrementIdxConfig(indexRow, count);
				mExternal.IncrementIdxConfig(indexRow, count);
				int num = mInternal._knxObjects[indexRow].configID + 1;
				for (int i = num; i < num + count; i++)
				{
					mInternal.CreateKNXObject(i, i, "1.001: switch", "New Object", false, true, false, false, true, true, 3, 0, null, "", false, false, false, "", -1, false);
					mInternal.objectsCount++;
					mExternal.CreateBACnetObject(i, i, -1, BACNetType.AI, -1, false, false, false, false);
					mExternal.objectsCount++;
				}
				mInternal._knxObjects = (from x in mInternal._knxObjects
				orderby x.configID
				select x).ToList();
				mExternal._bacObjects = (from x in mExternal._bacObjects
				orderby x.configID
				select x).ToList();
			}
		}

		/// <summary>
		/// Removes the pair at index, then renumbers every remaining entry so configID and
		/// externalID equal its list position. For example, deleting 2 out of 5 turns the old 3 and
		/// 4 into 2 and 3. Callers that delete several rows must go from the highest index down.
		/// </summary>
		public override void DeleteObject(int index)
		{
			mInternal._knxObjects.RemoveAt(index);
			mExternal._bacObjects.RemoveAt(index);
			mInternal.objectsCount = mInternal._knxObjects.Count;
			mExternal.objectsCount = mExternal._bacObjects.Count;
			for (int i = 0; i < mInternal._knxObjects.Count; i++)
			{
				KNXComObject value = mInternal._knxObjects[i];
				value.configID = (short)i;
				value.externalID = (short)i;
				mInternal._knxObjects[i] = value;
			}
			for (int j = 0; j < mExternal._bacObjects.Count; j++)
			{
				BACNetClientObject value2 = mExternal._bacObjects[j];
				value2.configID = (short)j;
				value2.externalID = (short)j;
				mExternal._bacObjects[j] = value2;
			}
		}

		public override bool IsRemovableRow(int index)
		{
			if (mInternal._knxObjects[index].isFixed)
			{
				return false;
			}
			return true;
		}

		public override bool IsVirtualRow(int index)
		{
			if (mInternal._knxObjects[index].isVirtual)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Disabled-device rows get the disabled color; all others return plain black rather than
		/// FORE_CELL_ENABLED.
		/// </summary>
		public override Color GetRowForeColor(int objectIndex)
		{
			if (!mExternal.IsEnabledDevice(mExternal._bacObjects[objectIndex]))
			{
				return JalvirixColors.FORE_CELL_DISABLED;
			}
			return Color.Black;
		}

		/// <summary>
		/// Swaps the pair at index with its neighbour below or above, adjusting configIDs by one so
		/// they still match positions. index + 1 must exist when moving down, and index - 1 when
		/// moving up.
		/// </summary>
		public override void MoveRow(int index, bool moveDown)
		{
			KNXComObject value = mInternal._knxObjects[index];
			BACNetClientObject value2 = mExternal._bacObjects[index];
			if (moveDown)
			{
				KNXComObject value3 = mInternal._knxObjects[index + 1];
				value.configID = (short)(value.configID + 1);
				value.externalID = value.configID;
				value3.configID = (short)(value3.configID - 1);
				value3.externalID = value3.configID;
				BACNetClientObject value4 = mExternal._bacObjects[index + 1];
				value2.configID = (short)(value2.configID + 1);
				value2.externalID = value2.configID;
				value4.configID = (short)(value4.configID - 1);
				value4.externalID = value4.configID;
				mInternal._knxObjects[index] = value3;
				mInternal._knxObjects[index + 1] = value;
				mExternal._bacObjects[index] = value4;
				mExternal._bacObjects[index + 1] = value2;
			}
			else
			{
				KNXComObject value5 = mInternal._knxObjects[index - 1];
				value.configID = (short)(value.configID - 1);
				value.externalID = value.configID;
				value5.configID = (short)(value5.configID + 1);
				value5.externalID = value5.configID;
				BACNetClientObject value6 = mExternal._bacObjects[index - 1];
				value2.configID = (short)(value2.configID - 1);
				value2.externalID = value2.configID;
				value6.configID = (short)(value6.configID + 1);
				value6.externalID = value6.configID;
				mInternal._knxObjects[index] = value5;
				mInternal._knxObjects[index - 1] = value;
				mExternal._bacObjects[index] = value6;
				mExternal._bacObjects[index - 1] = value2;
			}
		}

		/// <summary>
		/// Checks run in this order: KNX parameters, BACnet parameters, license limits, then
		/// per-object checks. "0" is returned only when CheckObjects leaves firstError at -1;
		/// otherwise the message text is returned.
		/// </summary>
		public override string CheckProject(ref int firstError, bool isDHCP)
		{
			if (!CheckKNXParams())
			{
				return "Error checking BacNet parameters";
			}
			if (!mExternal.CheckBACnetParams(isDHCP))
			{
				return "Error checking BACnet parameters";
			}
			string text = CheckLicense();
			if (text == "MAXOBJECTS")
			{
				return QuameTix.Properties.Resources.error_maxObjects + mInternal.maxObjects.ToString();
			}
			if (text == "MAXGA")
			{
				return QuameTix.Properties.Resources.error_maxGA + mInternal.maxGAddress.ToString();
			}
			if (text == "MAXASSOCIATIONS")
			{
				return QuameTix.Properties.Resources.error_maxAssociations + mInternal.maxAssociations.ToString();
			}
			text = CheckObjects(ref firstError);
			if (firstError == -1)
			{
				return "0";
			}
			return text;
		}

		private bool CheckKNXParams()
		{
			return true;
		}

		/// <summary>
		/// Drops filter and operation IDs that no longer exist in mFilters or mOperations. For
		/// example, with 3 filters, an id of 3 or more is removed. The loops run backwards so that
		/// RemoveAt does not shift entries still to be checked.
		/// </summary>
		public override void UpdateConversionIndexes()
		{
			for (int i = 0; i < mInternal._knxObjects.Count; i++)
			{
				KNXComObject value = mInternal._knxObjects[i];
				for (int num = value.filterIDs.Count; num > 0; num--)
				{
					if (value.filterIDs[num - 1].id > mFilters.Count - 1)
					{
						value.filterIDs.RemoveAt(num - 1);
					}
				}
				for (int num2 = value.operationIDs.Count; num2 > 0; num2--)
				{
					if (value.operationIDs[num2 - 1].id > mOperations.Count - 1)
					{
						value.operationIDs.RemoveAt(num2 - 1);
					}
				}
				mInternal._knxObjects[i] = value;
			}
			for (int j = 0; j < mExternal._bacObjects.Count; j++)
			{
				BACNetClientObject value2 = mExternal._bacObjects[j];
				for (int num3 = value2.filterIDs.Count; num3 > 0; num3--)
				{
					if (value2.filterIDs[num3 - 1].id > mFilters.Count - 1)
					{
						value2.filterIDs.RemoveAt(num3 - 1);
					}
				}
				for (int num4 = value2.operationIDs.Count; num4 > 0; num4--)
				{
					if (value2.operationIDs[num4 - 1].id > mOperations.Count - 1)
					{
						value2.operationIDs.RemoveAt(num4 - 1);
					}
				}
				mExternal._bacObjects[j] = value2;
			}
		}

		/// <summary>
		/// Embeds the KNX settings form as a child control and routes its edits to
		/// UpdateInfoInternal.
		/// </summary>
		public override Form LoadInternalForm()
		{
			frmInternalKNX frmInternalKNX = (frmInternalKNX)GetInternalForm();
			frmInternalKNX.UpdateInfo += UpdateInfoInternal;
			((Form)frmInternalKNX).TopLevel = false;
			((Form)frmInternalKNX).AutoScroll = true;
			((Form)frmInternalKNX).Dock = DockStyle.Fill;
			return frmInternalKNX;
		}

		/// <summary>
		/// Embeds the BACnet settings form and wires its device and object events to the handlers
		/// below, which keep the object lists and devices in step.
		/// </summary>
		public override Form LoadExternalForm()
		{
			frmExternalBacnet frmExternalBacnet = (frmExternalBacnet)GetExternalForm();
			frmExternalBacnet.UpdateInfo += UpdateInfoExternal;
			frmExternalBacnet.ModifyDevice += ModifyDevice;
			frmExternalBacnet.CreateDevice += CreateDevice;
			frmExternalBacnet.RemoveDevice += RemoveDevice;
			frmExternalBacnet.ModifyDeviceUpdate += ModifyDeviceUpdate;
			frmExternalBacnet.StopUpdate += StopUpdate;
			frmExternalBacnet.AddObjects += AddObjects;
			frmExternalBacnet.IntializeAllDevices += IntializeAllDevices;
			((Form)frmExternalBacnet).TopLevel = false;
			((Form)frmExternalBacnet).AutoScroll = true;
			((Form)frmExternalBacnet).Dock = DockStyle.Fill;
			return frmExternalBacnet;
		}

		/// <summary>
		/// Compares comm-enabled, non-virtual KNX objects with the BACnet objects whose partner
		/// (found by configID) is comm-enabled and not virtual. The two filtered lists are paired
		/// by position. The first failure sets firstError to that row's configID and returns its
		/// message. BACnet inputs need KNX flag R or T, and outputs need W or U.
		/// </summary>
		private string CheckObjects(ref int firstError)
		{
			List<KNXComObject> list = (from x in mInternal._knxObjects
				where x.commEnabled && !x.isVirtual
				select x).ToList();
			List<BACNetClientObject> list2 = (from x in mExternal._bacObjects
				where mInternal._knxObjects[x.configID].commEnabled && !x.isVirtual
				select x).ToList();
			for (int i = 0; i < list.Count; i++)
			{
				string text = mInternal.CheckProjectObjects(list[i], ref firstError);
				if (text != "0")
				{
					return text;
				}
				text = mExternal.CheckProjectObjects(list2[i], ref firstError);
				if (text != "0")
				{
					return text;
				}
				if (JalvirixBACnet.ObjectIsInput(list2[i]) && !list[i].R && !list[i].T)
				{
					firstError = list[i].configID;
					return "Set Flag R or T for read functions ";
				}
				if (JalvirixBACnet.ObjectIsOutput(list2[i]) && !list[i].W && !list[i].U)
				{
					firstError = list[i].configID;
					return "Set Flag W or U for write functions";
				}
			}
			return "0";
		}

		/// <summary>
		/// Rebuilds the enabled lists from comm-enabled rows on enabled devices and compares them
		/// against the limits; a limit of -1 is skipped. The object count is checked first, then
		/// group addresses, then associations. The temporary lists are cleared only on the "OK"
		/// path; after a limit error they stay filled.
		/// </summary>
		private string CheckLicense()
		{
			mInternal._enabledKnxObjects = new List<KNXComObject>();
			mExternal._enabledBacObjects = new List<BACNetClientObject>();
			for (int i = 0; i < mInternal._knxObjects.Count; i++)
			{
				if (mInternal._knxObjects[i].commEnabled && IsEnabledObject(i))
				{
					KNXComObject value = mInternal._knxObjects[i];
					value.externalID = (short)mInternal._enabledKnxObjects.Count;
					mInternal._enabledKnxObjects.Add(value);
					mExternal._enabledBacObjects.Add(mExternal._bacObjects[i]);
				}
			}
			if (mInternal.maxObjects != -1 && (mInternal._enabledKnxObjects.Count > mInternal.maxObjects || mExternal._enabledBacObjects.Count > mExternal.maxObjects))
			{
				return "MAXOBJECTS";
			}
			mInternal.MountGroupAddressesObject();
			if (mInternal.maxGAddress != -1 && mInternal._groupAddresses.Count > mInternal.maxGAddress)
			{
				return "MAXGA";
			}
			mInternal.MountAssociationsObject();
			if (mInternal.maxAssociations != -1 && mInternal._associations.Count > mInternal.maxAssociations)
			{
				return "MAXASSOCIATIONS";
			}
			mInternal._enabledKnxObjects.Clear();
			mInternal._groupAddresses.Clear();
			mInternal._associations.Clear();
			mExternal._enabledBacObjects.Clear();
			return "OK";
		}

		/// <summary>
		/// Parses one monitor line into a row configID and a value. Lines starting with "0" are
		/// KNX, and all others are BACnet. For example, "0KX:00030010=1.5;x" takes hex "0003",
		/// converts it to 1-based index 3, reads enabled KNX entry 2 and sets value to 1.5. Any
		/// exception is logged and sets id and value to -1.
		/// </summary>
		public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
		{
			try
			{
				if (line.StartsWith("0"))
				{
					// Up to two trailing CR or LF characters are removed, one per check.
					if (line.EndsWith("\n") || line.EndsWith("\r"))
					{
						line = line.Substring(0, line.Length - 1);
					}
					if (line.EndsWith("\n") || line.EndsWith("\r"))
					{
						line = line.Substring(0, line.Length - 1);
					}
					string[] array = line.Split('=');
					string s = array[0].Split(':')[1];
					int num = int.Parse(s.Substring(0, 4), NumberStyles.HexNumber);
					// The second four hex digits are parsed but their value is not used.
					int.Parse(s.Substring(4, 4), NumberStyles.HexNumber);
					num--;
					id = mInternal._enabledKnxObjects[num].configID;
					// "f" or an empty value is reported as 255.
					if (array[1] == "f" || array[1] == "")
					{
						value = 255f;
					}
					else
					{
						string s2 = array[1].Split(';')[0];
						// For "inf", id is already set but value and optParam1 keep their incoming
						// values.
						if (s2 == "inf")
						{
							return;
						}
						value = float.Parse(s2, CultureInfo.InvariantCulture.NumberFormat);
					}
				}
				else
				{
					if (line.EndsWith("\n") || line.EndsWith("\r"))
					{
						line = line.Substring(0, line.Length - 1);
					}
					if (line.EndsWith("\n") || line.EndsWith("\r"))
					{
						line = line.Substring(0, line.Length - 1);
					}
					string[] array2 = line.Split('=');
					// On the BACnet side the hex number is a 0-based index into
					// _enabledBacObjects, so the enabled lists must already be built.
					int num2 = int.Parse(array2[0].Split(':')[1], NumberStyles.HexNumber);
					BACNetClientObject bACNetClientObject = mExternal._enabledBacObjects[num2];
					id = bACNetClientObject.configID;
					if (array2[1] == "f")
					{
						value = 255f;
					}
					else
					{
						value = float.Parse(array2[1].Split(';')[0], CultureInfo.InvariantCulture.NumberFormat);
					}
					// With exactly three semicolon-separated fields, the third is returned in
					// optParam1.
					if (array2[1].Split(';').Length == 3)
					{
						optParam1 = Convert.ToInt32(array2[1].Split(';')[2]);
					}
				}
			}
			catch (Exception e)
			{
				JalvirixLog.WriteError(e);
				id = -1;
				value = -1f;
			}
		}

		/// <summary>
		/// Column 1 produces a KNX write line; any other column produces a BACnet line. The BACnet
		/// object is located in the enabled list by configID, and priority defaults to "16". An
		/// empty string is returned when the helper yields nothing or anything throws.
		/// </summary>
		public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
		{
			try
			{
				string text = "";
				if (columnIndex == 1)
				{
					if (JalvirixKNX.CreateSignalViewerLineNoPrefix(mInternal._knxObjects[id], rowIndex, value) == "")
					{
						return "";
					}
					return "0KX:" + JalvirixKNX.CreateSignalViewerLineNoPrefix(mInternal._knxObjects[id], rowIndex, value);
				}
				text = JalvirixBACnet.CreateSignalViewerLineNoPrefix(mExternal._bacObjects[id], mExternal._enabledBacObjects.FindIndex((BACNetClientObject x) => x.configID == mExternal._bacObjects[id].configID), value, priority);
				if (text == "")
				{
					return "";
				}
				return "1BC:" + text;
			}
			catch (Exception ex)
			{
				JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message, 0);
				return "";
			}
		}

		/// <summary>
		/// The KNX request is the 1-based XBL index and the sending group address, each as 4 hex
		/// digits. For example, index 9 and address 0x0801 give "0KX:000A0801?". The BACnet request
		/// is the object's position in _enabledBacObjects (matched by objectID) as 8 hex digits. A
		/// missing object gives -1, which formats as FFFFFFFF.
		/// </summary>
		public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
		{
			try
			{
				string text;
				if (columnIndex == 1)
				{
					string text2 = (xblRealIndex + 1).ToString("X");
					text2 = text2.PadLeft(4, '0');
					string text3 = mInternal._knxObjects[objectIndex].sendingAddress.address.ToString("X");
					text3 = text3.PadLeft(4, '0');
					text = "0KX:" + text2 + text3 + "?";
				}
				else
				{
					int num = mExternal._enabledBacObjects.FindIndex((BACNetClientObject x) => x.objectID == mExternal._bacObjects[objectIndex].objectID);
					text = num.ToString("X").PadLeft(8, '0');
					text = "1BC:" + text + "?";
				}
				return text;
			}
			catch (Exception ex)
			{
				JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
				return "";
			}
		}

		/// <summary>
		/// Builds both read requests for one row in the same formats as CreateAskValueLine. On
		/// failure, two empty strings are returned.
		/// </summary>
		public override string[] CreateAskValueLines(int id, int xblRealIndex)
		{
			try
			{
				int num = xblRealIndex + 1;
				string text = num.ToString("X");
				text = text.PadLeft(4, '0');
				string text2 = mInternal._knxObjects[id].sendingAddress.address.ToString("X").PadLeft(4, '0');
				string[] array = new string[2]
				{
					"0KX:" + text + text2 + "?",
					""
				};
				int num2 = mExternal._enabledBacObjects.FindIndex((BACNetClientObject x) => x.objectID == mExternal._bacObjects[id].objectID);
				string text3 = num2.ToString("X").PadLeft(8, '0');
				array[1] = "1BC:" + text3 + "?";
				return array;
			}
			catch (Exception ex)
			{
				string[] result = new string[2]
				{
					"",
					""
				};
				JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
				return result;
			}
		}

		/// <summary>
		/// Imports spreadsheet rows into both lists, appending when addSignals is true and
		/// replacing everything otherwise. Copies of both lists are kept first so that a failure
		/// restores the previous project and counts.
		/// </summary>
		public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
		{
			mInternal._knxObjectsForRestore = new List<KNXComObject>();
			mInternal._knxObjectsForRestore = mInternal._knxObjects.ToList();
			mExternal._bacObjectsForRestore = new List<BACNetClientObject>();
			mExternal._bacObjectsForRestore = mExternal._bacObjects.ToList();
			int num = -1;
			try
			{
				if (addSignals)
				{
					for (int i = 0; i < dgv_excel.Rows.Count; i++)
					{
						num = i;
						bool isFixed = false;
						// In append mode a row is fixed when its sixteenth cell starts with "99";
						// in replace mode it is fixed when its BACnet instance cell is "-".
						if (dgv_excel.Rows[i].Cells[15].Value.ToString().StartsWith("99"))
						{
							isFixed = true;
						}
						KNXComObject value = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, isFixed);
						mInternal._knxObjects.Add(value);
						mInternal.objectsCount++;
						BACNetClientObject value2 = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, isFixed, false);
						mExternal._bacObjects.Add(value2);
						mExternal.objectsCount++;
					}
				}
				else
				{
					mInternal._knxObjects.Clear();
					mExternal._bacObjects.Clear();
					mInternal.objectsCount = 0;
					mExternal.objectsCount = 0;
					for (int j = 0; j < dgv_excel.Rows.Count; j++)
					{
						// The row number shown on error is 0-based in append mode and 1-based
						// here.
						num = j + 1;
						bool isFixed2 = false;
						if (dgv_excel.Rows[j].Cells[mInternal.columnsCount + mExternal.COL_INSTANCE].Value.ToString() == "-")
						{
							isFixed2 = true;
						}
						KNXComObject value3 = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], 0, mInternal.objectsCount, isFixed2);
						mInternal._knxObjects.Add(value3);
						mInternal.objectsCount++;
						BACNetClientObject value4 = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], mInternal.columnsCount, mExternal.objectsCount, isFixed2, false);
						mExternal._bacObjects.Add(value4);
						mExternal.objectsCount++;
					}
				}
				mInternal.objectsCount = mInternal._knxObjects.Count;
				mExternal.objectsCount = mExternal._bacObjects.Count;
				UpdateSignalsGridView("", new EventArgs());
				mInternal._knxObjectsForRestore.Clear();
				mExternal._bacObjectsForRestore.Clear();
			}
			catch (Exception e)
			{
				JalvirixLog.WriteError(e);
				if (num == -1)
				{
					MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MetroMessageBox.Show(Application.OpenForms[0], QuameTix.Properties.Resources.message_unableUpdateIndex + num, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				mInternal._knxObjects = mInternal._knxObjectsForRestore.ToList();
				mExternal._bacObjects = mExternal._bacObjectsForRestore.ToList();
				mInternal.objectsCount = mInternal._knxObjects.Count;
				mExternal.objectsCount = mExternal._bacObjects.Count;
				mInternal._knxObjectsForRestore.Clear();
				mExternal._bacObjectsForRestore.Clear();
			}
		}

		/// <summary>
		/// Checks the KNX half first and the BACnet half only when the KNX half is not ERROR. The
		/// BACnet result wins when its RowValidation value is greater. errorMessage is overwritten
		/// by the BACnet check whenever that check runs.
		/// </summary>
		public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
		{
			RowValidation result = RowValidation.OK;
			DataGridViewRow dataGridViewRow = new DataGridViewRow();
			for (int i = 0; i < columnsInternal; i++)
			{
				DataGridViewCell dataGridViewCell = (DataGridViewCell)row.Cells[i].Clone();
				dataGridViewCell.Value = row.Cells[i].Value;
				dataGridViewRow.Cells.Add(dataGridViewCell);
				dataGridViewCell.ReadOnly = false;
			}
			result = mInternal.CheckThisExcelRow(dataGridViewRow, out errorMessage);
			if (result != RowValidation.ERROR)
			{
				dataGridViewRow = new DataGridViewRow();
				for (int j = columnsInternal; j < columnsExternal + columnsInternal; j++)
				{
					DataGridViewCell dataGridViewCell2 = (DataGridViewCell)row.Cells[j].Clone();
					dataGridViewCell2.Value = row.Cells[j].Value;
					dataGridViewRow.Cells.Add(dataGridViewCell2);
					dataGridViewCell2.ReadOnly = false;
				}
				RowValidation rowValidation = mExternal.CheckThisExcelRow(dataGridViewRow, out errorMessage);
				if (rowValidation > result)
				{
					return rowValidation;
				}
			}
			return result;
		}

		/// <summary>
		/// Stores a KNX setting from the form control named in sender. The need-save event is
		/// raised only when the stored value actually changed.
		/// </summary>
		private void UpdateInfoInternal(object sender, EventArgs e)
		{
			Control control = (Control)sender;
			bool flag = false;
			string name = control.Name;
			if (name == "tb_physicalAddress")
			{
				int num = JalvirixKNX.ConvertStringToPhysicalKNXAddress(control.Text);
				if (mInternal.physicalAddress != num)
				{
					flag = true;
				}
				mInternal.physicalAddress = num;
			}
			else if (name == "cb_useExtAddresses")
			{
				CheckBox checkBox = (CheckBox)control;
				if (mInternal.useExtendedAddresses != checkBox.Checked)
				{
					flag = true;
				}
				mInternal.useExtendedAddresses = checkBox.Checked;
			}
			if (flag)
			{
				UpdateNeedSave(sender, e);
			}
		}

		/// <summary>
		/// Stores one BACnet setting chosen by control name. Numeric text goes through
		/// Convert.ToInt32, so invalid text throws here. The need-save event is raised only on a
		/// real change; BDT grid edits never raise it.
		/// </summary>
		private void UpdateInfoExternal(object sender, EventArgs e)
		{
			Control control = (Control)sender;
			bool flag = false;
			string name = control.Name;
			switch (name)
			{
			case "tb_udpPort":
				if (mExternal.udpPort != (ushort)Convert.ToInt32(control.Text))
				{
					flag = true;
				}
				mExternal.udpPort = (ushort)Convert.ToInt32(control.Text);
				// The BBMD port is kept equal to the UDP port on every edit.
				mExternal.UpdateBBMDPort(mExternal.udpPort);
				break;
			case "tb_bbmdIP":
				if (mExternal.bbmdIP != control.Text)
				{
					flag = true;
				}
				mExternal.bbmdIP = control.Text;
				break;
			case "tb_registrationTTL":
				if (mExternal.registrationTTL != (short)Convert.ToInt32(control.Text))
				{
					flag = true;
				}
				mExternal.registrationTTL = (short)Convert.ToInt32(control.Text);
				break;
			case "tb_deviceName":
				if (mExternal.devName != control.Text)
				{
					flag = true;
				}
				mExternal.devName = control.Text;
				break;
			case "tb_maxMasters":
				if (mExternal.maxMasters != (short)Convert.ToInt32(control.Text))
				{
					flag = true;
				}
				mExternal.maxMasters = (short)Convert.ToInt32(control.Text);
				break;
			case "tb_maxInfoFrames":
				if (mExternal.maxInfoFrames != (short)Convert.ToInt32(control.Text))
				{
					flag = true;
				}
				mExternal.maxInfoFrames = (short)Convert.ToInt32(control.Text);
				break;
			case "nb_MAC":
				if (mExternal.macAddress != Convert.ToInt32(control.Text))
				{
					flag = true;
				}
				mExternal.macAddress = Convert.ToInt32(control.Text);
				break;
			case "cb_baudrate":
			{
				ComboBox comboBox = (ComboBox)control;
				if (mExternal.baudRate != (short)comboBox.SelectedIndex)
				{
					flag = true;
				}
				mExternal.baudRate = (short)comboBox.SelectedIndex;
				break;
			}
			case "tb_pwd":
				if (mExternal.password != control.Text)
				{
					flag = true;
				}
				mExternal.password = control.Text;
				break;
			case "rb_IP":
			{
				// Media is the IP radio's Checked state as 0 or 1. The MSTP radio stores the
				// inverse, so either button yields the same value for the same choice.
				RadioButton radioButton3 = (RadioButton)control;
				if (mExternal.media != (MediaType)Convert.ToInt32(radioButton3.Checked))
				{
					flag = true;
				}
				mExternal.media = (MediaType)Convert.ToInt32(radioButton3.Checked);
				break;
			}
			case "rb_MSTP":
			{
				RadioButton radioButton2 = (RadioButton)control;
				if (mExternal.media != (MediaType)Convert.ToInt32(!radioButton2.Checked))
				{
					flag = true;
				}
				mExternal.media = (MediaType)Convert.ToInt32(!radioButton2.Checked);
				break;
			}
			case "nb_devInstance":
				if (mExternal.devInstance != Convert.ToInt32(control.Text))
				{
					flag = true;
				}
				mExternal.devInstance = Convert.ToInt32(control.Text);
				break;
			case "cb_networkRole":
			{
				ComboBox comboBox2 = (ComboBox)control;
				// Role index 2 means BBMD only, 1 means foreign device only, and any other index
				// clears both.
				if (comboBox2.SelectedIndex == 2)
				{
					if (!mExternal.isBBMD || mExternal.foreignDevice)
					{
						flag = true;
					}
					mExternal.isBBMD = true;
					mExternal.foreignDevice = false;
				}
				else if (comboBox2.SelectedIndex == 1)
				{
					if (mExternal.isBBMD || !mExternal.foreignDevice)
					{
						flag = true;
					}
					mExternal.isBBMD = false;
					mExternal.foreignDevice = true;
				}
				else
				{
					if (mExternal.isBBMD || mExternal.foreignDevice)
					{
						flag = true;
					}
					mExternal.isBBMD = false;
					mExternal.foreignDevice = false;
				}
				break;
			}
			case "dgv_bdt":
			{
				DataGridView dataGridView = (DataGridView)control;
				mExternal.UpdateBDTValues(dataGridView);
				break;
			}
			case "cb_seqComms":
			{
				CheckBox checkBox = (CheckBox)control;
				if (mExternal.seqComms != checkBox.Checked)
				{
					flag = true;
				}
				mExternal.seqComms = checkBox.Checked;
				break;
			}
			}
			if (flag)
			{
				UpdateNeedSave(sender, e);
			}
		}

		/// <summary>
		/// Adds the device and inserts its "Comm Error" pair. The grid refresh and need-save are
		/// raised only when the first event argument is true.
		/// </summary>
		private void CreateDevice(object sender, EventArgs e)
		{
			BACnetDevice bACnetDevice = (BACnetDevice)sender;
			bool result = (bool)((MyEventArgs)(object)e).Args[0];
			mExternal._bacDevices.Add(bACnetDevice);
			CreateDeviceVirtualSignals(bACnetDevice, bACnetDevice.index);
			if (result)
			{
				UpdateNeedSave("", e);
				UpdateSignalsGridView("", e);
			}
		}

		/// <summary>
		/// Replaces the device list with the discovered devices; in Replace mode all object rows
		/// are cleared first. For each device, its error pair is recreated, then one KNX/BACnet
		/// pair is appended per discovered object of that device, in bacInstance order. The KNX
		/// data type and flags are derived from the BACnet type.
		/// </summary>
		private void IntializeAllDevices(object sender, EventArgs e)
		{
			List<BACnetDevice> allDevices = (List<BACnetDevice>)sender;
			MyEventArgs myEventArgs = (MyEventArgs)(object)e;
			List<BACNetClientObject> list = (List<BACNetClientObject>)myEventArgs.Args[0];
			BACnetDiscoverImportMode val = (BACnetDiscoverImportMode)myEventArgs.Args[1];
			mExternal._bacDevices.Clear();
			if (val == BACnetDiscoverImportMode.Replace)
			{
				mInternal._knxObjects.Clear();
				mExternal._bacObjects.Clear();
			}
			for (int i = 0; i < allDevices.Count; i++)
			{
				mExternal._bacDevices.Add(allDevices[i]);
				DeleteDeviceVirtualSignals(allDevices[i]);
				CreateDeviceVirtualSignals(allDevices[i], allDevices[i].index);
				List<BACNetClientObject> list2 = (from x in list
					where x.devIndex == allDevices[i].index
					orderby x.bacInstance
					select x).ToList();
				for (int j = 0; j < list2.Count; j++)
				{
					int num = mInternal._knxObjects.Count;
					string dPTStringFromBACType = JalvirixKNX.GetDPTStringFromBACType(list2[j].typeIndex);
					mInternal.CreateKNXObject(num, num, dPTStringFromBACType, list2[j].description, JalvirixKNX.GetFlagFromBACnetClient("U", list2[j].typeIndex), JalvirixKNX.GetFlagFromBACnetClient("T", list2[j].typeIndex), JalvirixKNX.GetFlagFromBACnetClient("Ri", list2[j].typeIndex), JalvirixKNX.GetFlagFromBACnetClient("W", list2[j].typeIndex), JalvirixKNX.GetFlagFromBACnetClient("R", list2[j].typeIndex), true, 3, 0, null, "", false, false, false, "", -1, false);
					mInternal.objectsCount++;
					mExternal.CreateBACnetObject(mExternal._bacObjects.Count, mExternal._bacObjects.Count, list2[j].devIndex, list2[j].typeIndex, list2[j].bacInstance, false, false, false, false);
					mExternal.objectsCount++;
				}
			}
			UpdateNeedSave("", e);
			UpdateSignalsGridView("", e);
		}

		/// <summary>
		/// Deletes the device's virtual rows from the highest configID down, because DeleteObject
		/// renumbers every later row. Going downwards keeps the configIDs still to be deleted
		/// valid.
		/// </summary>
		private void DeleteDeviceVirtualSignals(BACnetDevice newDevice, int index = -1)
		{
			if (index == -1)
			{
				index = newDevice.index;
			}
			List<BACNetClientObject> list = (from x in (from x in mExternal._bacObjects
					where x.devIndex == index && x.isVirtual
					select x).ToList()
				orderby x.configID descending
				select x).ToList();
			foreach (BACNetClientObject item in list)
			{
				DeleteObject(item.configID);
			}
		}

		/// <summary>
		/// Appends one pair per EDE object in instance order. The KNX type is always "1.001:
		/// switch", and the flags are derived from the BACnet type.
		/// </summary>
		private void AddObjects(object sender, EventArgs e)
		{
			foreach (EDEObject item in ((List<EDEObject>)sender).OrderBy((EDEObject x) => x.instance).ToList())
			{
				int num = mInternal._knxObjects.Count;
				mInternal.CreateKNXObject(num, num, "1.001: switch", item.bacName, JalvirixKNX.GetFlagFromBACnetClient("U", item.type), JalvirixKNX.GetFlagFromBACnetClient("T", item.type), JalvirixKNX.GetFlagFromBACnetClient("Ri", item.type), JalvirixKNX.GetFlagFromBACnetClient("W", item.type), JalvirixKNX.GetFlagFromBACnetClient("R", item.type), true, 3, 0, null, "", false, false, false, "", -1, false);
				mInternal.objectsCount++;
				mExternal.CreateBACnetObject(num, num, item.devIndex, item.type, item.instance, false, false, false, false);
				mExternal.objectsCount++;
			}
			UpdateNeedSave("", e);
		}

		/// <summary>
		/// Replaces the device at the given index and rebuilds its virtual rows. An index beyond
		/// the device list is ignored. Deletion again runs from the highest configID down so
		/// renumbering does not invalidate later deletions.
		/// </summary>
		private void ModifyDeviceUpdate(object sender, MyEventArgs e)
		{
			int selectedDevice = (int)e.Args[0];
			bool arg = (bool)e.Args[1];
			if (selectedDevice >= mExternal._bacDevices.Count)
			{
				return;
			}
			mExternal._bacDevices[selectedDevice] = (BACnetDevice)sender;
			List<BACNetClientObject> list = (from x in (from x in mExternal._bacObjects
					where x.devIndex == selectedDevice && x.isVirtual
					select x).ToList()
				orderby x.configID descending
				select x).ToList();
			foreach (BACNetClientObject item in list)
			{
				DeleteObject(item.configID);
			}
			CreateDeviceVirtualSignals(mExternal._bacDevices[selectedDevice], selectedDevice);
			mInternal.objectsCount = mInternal._knxObjects.Count;
			mExternal.objectsCount = mExternal._bacObjects.Count;
			if (arg)
			{
				UpdateSignalsGridView("", e);
				UpdateNeedSave("", e);
			}
		}

		/// <summary>
		/// Inserts the device's error pair right after the last existing virtual row; nothing
		/// happens for a negative enabledIndex. Later rows are shifted up first, then both lists
		/// are re-sorted so the new pair lands at its configID.
		/// </summary>
		private void CreateDeviceVirtualSignals(BACnetDevice device, int enabledIndex)
		{
			if (enabledIndex >= 0)
			{
				int num = CalculteIdToInsertSignal(device);
				int steps = 1;
				mInternal.IncrementIdxConfig(num - 1, steps);
				mExternal.IncrementIdxConfig(num - 1, steps);
				CreateErrorSignal(device, num);
				mInternal._knxObjects = (from x in mInternal._knxObjects
				orderby x.configID
				select x).ToList();
				mExternal._bacObjects = (from x in mExternal._bacObjects
				orderby x.configID
				select x).ToList();
			}
		}

		/// <summary>
		/// Returns one past the highest virtual configID, or 0 when there are none. For example,
		/// virtual rows at 0 and 1 give 2.
		/// </summary>
		private int CalculteIdToInsertSignal(BACnetDevice device)
		{
			List<BACNetClientObject> list = (from x in mExternal._bacObjects
				where x.isVirtual
				select x).ToList();
			if (list.Count != 0)
			{
				return list.OrderByDescending((BACNetClientObject x) => x.configID).First().configID + 1;
			}
			return 0;
		}

		/// <summary>
		/// Creates a KNX "Comm Error" object and a BACnet BI object bound to the device, both with
		/// the virtual flags set. Without a configID, both are appended at the end of their lists.
		/// </summary>
		private void CreateErrorSignal(BACnetDevice device, int configID = -1)
		{
			int num;
			if (configID == -1)
			{
				num = mInternal._knxObjects.Count;
			}
			else
			{
				num = configID;
			}
			mInternal.CreateKNXObject(num, num, "1.001: switch", "Comm Error", false, true, false, false, true, true, 3, 0, null, "", true, true, false, "", -1, false);
			if (configID == -1)
			{
				num = mExternal._bacObjects.Count;
			}
			else
			{
				num = configID;
			}
			mExternal.CreateBACnetObject(num, num, device.index, BACNetType.BI, -1, true, true, true, false);
			mInternal.objectsCount = mInternal._knxObjects.Count;
			mExternal.objectsCount = mExternal._bacObjects.Count;
		}

		/// <summary>
		/// Replaces the device in place and marks the project changed without touching its rows.
		/// </summary>
		private void ModifyDevice(object sender, EventArgs e)
		{
			MyEventArgs myEventArgs = (MyEventArgs)(object)e;
			BACnetDevice bACnetDevice = (BACnetDevice)sender;
			int index = (int)myEventArgs.Args[0];
			mExternal._bacDevices[index] = bACnetDevice;
			UpdateNeedSave("", e);
		}

		/// <summary>
		/// Deletes the device's virtual rows and the device itself, then repairs devIndex on the
		/// remaining objects. Objects of the removed device become unassigned (-1), and higher
		/// indices drop by one. For example, removing device 1 turns devIndex 2 into 1.
		/// </summary>
		private void RemoveDevice(object sender, EventArgs e)
		{
			BACnetDevice newDevice = (BACnetDevice)sender;
			bool result = (bool)((MyEventArgs)(object)e).Args[0];
			DeleteDeviceSignals(newDevice);
			mExternal.DeleteDevice(newDevice);
			for (int i = 0; i < mExternal._bacObjects.Count; i++)
			{
				BACNetClientObject value = mExternal._bacObjects[i];
				if (value.devIndex != -1)
				{
					if (value.devIndex == newDevice.index)
					{
						value.devIndex = -1;
					}
					else if (value.devIndex > newDevice.index)
					{
						value.devIndex--;
					}
				}
				mExternal._bacObjects[i] = value;
			}
			if (result)
			{
				UpdateNeedSave("", e);
				UpdateSignalsGridView("", e);
			}
		}

		private void StopUpdate(object sender, EventArgs e)
		{
			StopUpdateSignalsGridView("", e);
		}

		private void DeleteDeviceSignals(BACnetDevice newDevice, int index = -1)
		{
			if (index == -1)
			{
				index = newDevice.index;
			}
			List<BACNetClientObject> list = (from x in (from x in mExternal._bacObjects
					where x.devIndex == index && x.isVirtual
					select x).ToList()
				orderby x.configID descending
				select x).ToList();
			foreach (BACNetClientObject item in list)
			{
				DeleteObject(item.configID);
			}
		}

		/// <summary>
		/// KNX visible columns are listed first; BACnet ones follow with indices offset by the KNX
		/// column count.
		/// </summary>
		public override List<int> GetListVisibleCols()
		{
			List<int> list = new List<int>();
			int num = 0;
			mInternal.GetVisibleColumns(list, num);
			num += mInternal.columnsCount;
			mExternal.GetVisibleColumns(list, num);
			return list;
		}

		/// <summary>
		/// The conversion column is returned only when conversions are enabled, and it starts
		/// hidden.
		/// </summary>
		public override List<DataGridViewColumn> GetSpecificColumnHeaders()
		{
			List<DataGridViewColumn> list = new List<DataGridViewColumn>();
			DataGridViewCell cellTemplate = new DataGridViewTextBoxCell();
			if (!ConversionsEnabled())
			{
				return list;
			}
			DataGridViewTextButtonColumn dataGridViewTextButtonColumn = new DataGridViewTextButtonColumn();
			dataGridViewTextButtonColumn.Name = QuameTix.Properties.Resources.column_conversions;
			dataGridViewTextButtonColumn.ReadOnly = false;
			dataGridViewTextButtonColumn.Width = 80;
			dataGridViewTextButtonColumn.SortMode = DataGridViewColumnSortMode.Automatic;
			dataGridViewTextButtonColumn.Visible = false;
			dataGridViewTextButtonColumn.CellTemplate = cellTemplate;
			dataGridViewTextButtonColumn.ToolTipText = QuameTix.Properties.Resources.column_conversionTooltip;
			list.Add(dataGridViewTextButtonColumn);
			return list;
		}

		public override void LoadInternalConfigOptions(Control _form)
		{
			frmInternalKNX frmInternalKNX = (frmInternalKNX)_form;
			((Control)frmInternalKNX.tb_physicalAddress).Text = JalvirixKNX.ConvertKNXPhysicalAddressToString(mInternal.physicalAddress);
			((CheckBox)frmInternalKNX.cb_useExtAddresses).Checked = mInternal.useExtendedAddresses;
		}

		public override void LoadExternalConfigOptions(Control _form)
		{
			frmExternalBacnet frmExternalBacnet = (frmExternalBacnet)_form;
			mExternal.LoadFormOptions(frmExternalBacnet, _mComm);
		}

		public override void InitializeComms(SelroTor commObject, Control _form)
		{
			frmExternalBacnet obj = (frmExternalBacnet)_form;
			_mComm = commObject;
			obj.InitializeComms(_mComm);
			obj.InitializeLicense(mExternal.maxDevices);
		}

		/// <summary>
		/// Only KNX columns cycle to their next flag value; any other column returns two spaces.
		/// </summary>
		public override string GetButtonValue(object value, int columnIndex)
		{
			string result = "  ";
			string text = (string)value;
			if (columnIndex < mInternal.columnsCount)
			{
				result = mInternal.GetNextFlagValue(text, columnIndex);
			}
			return result;
		}

		public override bool CheckWriteEnabledInternal(int index)
		{
			return mInternal.GetWriteEnabled(index);
		}

		public override bool CheckWriteEnabledExternal(int index)
		{
			return mExternal.GetWriteEnabled(index);
		}

		/// <summary>
		/// Hides the BACnet-name and instance auto-enumeration controls and routes both
		/// auto-enumeration requests to this project.
		/// </summary>
		public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
		{
			((Control)control.cb_autoBacName).Visible = false;
			((Control)control.b_autoEnumBacInstance).Visible = false;
			control.AutoEnumKNX += AutoEnumKNX;
			control.AutoEnumRegister += AutoEnumRegister;
			return control;
		}

		/// <summary>
		/// need-save is raised only when the BACnet side reports that it changed something.
		/// </summary>
		public void AutoEnumRegister(object sender, MyEventArgs e)
		{
			AutoEnumStruct autoEnumStruct = (AutoEnumStruct)sender;
			DataGridViewSelectedCellCollection selectedCellCollection = (DataGridViewSelectedCellCollection)e.Args[0];
			if (mExternal.AutoEnumRegisters(autoEnumStruct.startIndex, autoEnumStruct.increment, selectedCellCollection, mInternal.columnsCount))
			{
				UpdateNeedSave(sender, e);
			}
		}

		/// <summary>
		/// need-save is raised only when group addresses were actually changed.
		/// </summary>
		public void AutoEnumKNX(object sender, MyEventArgs e)
		{
			KNXAutoEnumStruct kNXAutoEnumStruct = (KNXAutoEnumStruct)sender;
			DataGridViewSelectedCellCollection selectedCellCollection = (DataGridViewSelectedCellCollection)e.Args[0];
			if (mInternal.AutoEnumGroupAddresses(kNXAutoEnumStruct.startAddress, kNXAutoEnumStruct.increment, kNXAutoEnumStruct.level, selectedCellCollection, mInternal.columnsCount))
			{
				UpdateNeedSave(sender, e);
			}
		}

		/// <summary>
		/// Swaps the row numbers shown in cell 0 and in the first BACnet cell of the two rows. Both
		/// directions do the same swap.
		/// </summary>
		public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
		{
			if (move_down)
			{
				int num = Convert.ToInt32(thisRow.Cells[0].Value);
				thisRow.Cells[0].Value = nextRow.Cells[0].Value;
				thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
				nextRow.Cells[0].Value = num.ToString();
				nextRow.Cells[mInternal.columnsCount].Value = num.ToString();
				return;
			}
			int num2 = Convert.ToInt32(thisRow.Cells[0].Value);
			thisRow.Cells[0].Value = nextRow.Cells[0].Value;
			thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
			nextRow.Cells[0].Value = num2.ToString();
			nextRow.Cells[mInternal.columnsCount].Value = num2.ToString();
		}

		/// <summary>
		/// KNX and BACnet columns are delegated to their own side; any column past both allows
		/// multi-change.
		/// </summary>
		public override bool ColumnAllowMultiChange(int columnIndex)
		{
			bool result = true;
			if (columnIndex < mInternal.columnsCount)
			{
				result = mInternal.CheckColumnMultiselect(columnIndex);
			}
			else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
			{
				result = mExternal.CheckColumnMultiselect(columnIndex);
			}
			return result;
		}

		public override bool IsEnabledObject(int objectID)
		{
			if (mExternal.IsEnabledDevice(mExternal._bacObjects[objectID]))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A value must pass both sides; the BACnet side gets the column index shifted by the KNX
		/// column count.
		/// </summary>
		public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
		{
			if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
			{
				return false;
			}
			if (!mExternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex - mInternal.columnsCount))
			{
				return false;
			}
			return true;
		}

		public override InternalProtocol GetInternalProtocol()
		{
			return mInternal;
		}

		/// <summary>
		/// Always reports success after passing the new IP to the BBMD setup.
		/// </summary>
		public override bool ChangedIPDetected(string ip)
		{
			mExternal.UpdateBBMDIP(ip);
			return true;
		}

		/// <summary>
		/// A border is drawn between rows whose BACnet objects belong to different devices. A cfgID
		/// equal to the object count yields false, and out-of-range indices are logged and also
		/// yield false.
		/// </summary>
		public override bool IncludeTableBorder(int cfgID, int lastIndex)
		{
			try
			{
				if (cfgID == mExternal._bacObjects.Count)
				{
					return false;
				}
				if (mExternal._bacObjects[cfgID].devIndex != mExternal._bacObjects[lastIndex].devIndex)
				{
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				JalvirixLog.WriteError(e);
				return false;
			}
		}

		public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
		{
			return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
		}

		public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
		{
			return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
		}

		/// <summary>
		/// Validates against the side owning the column, with BACnet indices made relative; columns
		/// past both sides are accepted.
		/// </summary>
		public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
		{
			errorMessage = "";
			if (colIndex < mInternal.columnsCount)
			{
				return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
			}
			if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
			{
				return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
			}
			return true;
		}
	}
}
