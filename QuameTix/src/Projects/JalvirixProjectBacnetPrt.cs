/*
 * Pairs a BACnet server object list (mInternal) with a PROFINET signal list (mExternal) as one
 * gateway project, keeping both lists the same length and matched by position. Grid rows hold the
 * internal columns first, then the external columns starting at mInternal.columnsCount, then two
 * conversion cells. Edits, inserts, deletes and moves are applied to both lists together, and
 * RowModificationPostActions or PopulateSignalsGridView recomputes the PROFINET byte and bit
 * offsets from each object's Active flag. Before XBL output, PreXBLActions builds filtered
 * "enabled" copies of both lists and cross-links their ExternalID values, then builds conversion,
 * alarm and state tables from them. The enabled lists are shared state that CheckLicense and the
 * PROFINET file generators also rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ClosedXML.Excel;
using QuameTix.Common;
using QuameTix.Protocols;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.PRT;
using QuameTix.Protocols.PRT.External;
using Resources = QuameTix.Properties.Resources;
using MetroFramework;

namespace QuameTix.Projects
{
	/// <summary>
	/// Project type for BACnet-to-PROFINET gateways, reported as CompId.IBOX_BAC_PRT; most protocol
	/// work is delegated to mInternal and mExternal.
	/// </summary>
	public class JalvirixProjectBacnetPrt : JalvirixProject
	{
		/// <summary>
		/// Raised to make the host rebuild the whole signals grid; the forwarding handlers in this
		/// class pass an empty string as sender.
		/// </summary>
		public override event EventHandler UpdateSignalsGridView;

		/// <summary>
		/// Raised to change one grid cell; the sender is a CellModificationModel naming the column,
		/// object and new value.
		/// </summary>
		public override event EventHandler UpdateThisSignalGridView;

		/// <summary>
		/// Raised whenever a change should mark the project as unsaved.
		/// </summary>
		public override event EventHandler UpdateNeedSave;

		public override CompId CompatibilityID
		{
			get
			{
				return CompId.IBOX_BAC_PRT;
			}
		}

		/// <summary>
		/// Creates both protocol handlers and subscribes to the internal handler's events so its
		/// grid and save notifications are re-raised by this project. Both the internal
		/// UpdateSignalsGridViewInternal and UpdateSignalsGridView events feed the same
		/// UpdateSignals handler. OemCodes receives the single code 0.
		/// </summary>
		public JalvirixProjectBacnetPrt(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
		{
			this.mInternal = new InternalBacNet(initializeForm);
			this.mInternal.UpdateSignalsGridViewInternal += this.UpdateSignals;
			this.mInternal.UpdateObjectInDataGridView += this.UpdateThisSignal;
			this.mInternal.UpdateNeedSave += this.UpdateNeedSaveProtocol;
			this.mInternal.UpdateSignalsGridView += this.UpdateSignals;
			this._internalType = _internal;
			this._externalType = _external;
			this.mExternal = new ExternalPrt(initializeForm);
			this.OemCodes.Add(0);
		}

		public override void ParseInternalProtocol(XmlNode node)
		{
			// Internal protocol settings and objects are read from the XML node by InternalBacNet
			// itself.
			this.mInternal.ParseProtocolXML(node);
		}

		public override void ParseExternalProtocol(XmlNode node)
		{
			this.mExternal.ParseProtocolXML(node);
		}

		/// <summary>
		/// Nothing extra is stored for this project type, so the extra node is ignored.
		/// </summary>
		public override void ParseExtraProtocol(XmlNode node)
		{
		}

		public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
		{
			return this.mInternal.GetXMLProtocol(node, xDoc);
		}

		public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
		{
			return this.mExternal.GetXMLProtocol(node, xDoc);
		}

		public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
		{
			return this.mInternal.CreateInternalXBLNode(out internalNode, out messageError);
		}

		public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
		{
			return this.mExternal.CreateExternalXBLNode(out externalNode, out messageError);
		}

		/// <summary>
		/// Builds the enabled-object lists used for XBL generation and links each BACnet object to
		/// its PROFINET partner through ExternalID. Each active BACnet object is copied with
		/// ExternalID set to its position among enabled objects, and the PROFINET object at the
		/// same index is copied with the BACnet name. The BACnet list is then sorted by ObjectID,
		/// so these positions no longer match and are re-linked through the auxiliary id table.
		/// Returns false with a resource message if any step throws; the exception is logged.
		/// </summary>
		public override bool PreXBLActions(out string messageError)
		{
			messageError = "";
			try
			{
				// Both enabled lists start empty on every call, so repeated calls do not
				// accumulate objects.
				this.mInternal._enabledBacObjects = new List<BACNetSrvObject>();
				this.mExternal._enabledPRTObjects = new List<PrtObject>();
				for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
				{
					// The two source lists are parallel: index i in _bacObjects and _prtObjects
					// describe the same signal, and only active signals reach the enabled lists.
					if (this.mInternal._bacObjects[i].Active)
					{
						BACNetSrvObject bacnetSrvObject = new BACNetSrvObject(this.mInternal._bacObjects[i]);
						// First ExternalID is simply the running count, e.g. the third active
						// object gets 2, matching the index its PROFINET copy gets in
						// _enabledPRTObjects.
						bacnetSrvObject.ExternalID = (short)this.mInternal._enabledBacObjects.Count;
						this.mInternal._enabledBacObjects.Add(bacnetSrvObject);
						PrtObject item = new PrtObject(this.mExternal._prtObjects[i])
						{
							name = bacnetSrvObject.Name
						};
						this.mExternal._enabledPRTObjects.Add(item);
					}
				}
				// Ordering by ObjectID breaks the index pairing with _enabledPRTObjects; the loops
				// below restore the link by id instead.
				this.mInternal._enabledBacObjects = (from x in this.mInternal._enabledBacObjects
					orderby x.ObjectID
					select x).ToList<BACNetSrvObject>();
				// Fills _bacObjectIdTable from the sorted enabled list; the next loop reads each
				// entry's externalID and objectID.
				this.mInternal.FillBacOnbjectAuxTable();
				// For table entry j whose externalID is e, the PROFINET object at e gets
				// externalID j, pointing it back at that table entry; entries with -1 are skipped.
				for (int j = 0; j < this.mInternal._bacObjectIdTable.Count; j++)
				{
					int externalID = (int)this.mInternal._bacObjectIdTable[j].externalID;
					if (externalID != -1)
					{
						PrtObject value = new PrtObject(this.mExternal._enabledPRTObjects[externalID])
						{
							externalID = (short)j
						};
						this.mExternal._enabledPRTObjects[externalID] = value;
					}
				}
				// After the PROFINET list is reordered, each PROFINET object's externalID still
				// names its table entry, which the next loop uses to find the BACnet object.
				this.mExternal.SortPRTArray();
				// For PROFINET object k with externalID j, table entry j gives an ObjectID; the
				// enabled BACnet object with that ObjectID gets ExternalID k, so both sides now
				// point at each other's final positions.
				for (int k = 0; k < this.mExternal._enabledPRTObjects.Count; k++)
				{
					int externalID2 = (int)this.mExternal._enabledPRTObjects[k].externalID;
					if (externalID2 != -1)
					{
						int objectID = this.mInternal._bacObjectIdTable[externalID2].objectID;
						// Find and FindIndex both match on ObjectID and return the first hit, so
						// ObjectIDs among enabled objects are expected to be distinct, as
						// CheckObjects enforces.
						BACNetSrvObject bacnetSrvObject2 = new BACNetSrvObject(this.mInternal._enabledBacObjects.Find((BACNetSrvObject x) => x.ObjectID == objectID))
						{
							ExternalID = (short)k
						};
						int index = this.mInternal._enabledBacObjects.FindIndex((BACNetSrvObject x) => x.ObjectID == objectID);
						this.mInternal._enabledBacObjects[index] = bacnetSrvObject2;
					}
				}
				// Generator reset before the alarm and fault tables are built from the enabled
				// objects.
				this.mInternal.ncProcIdGenerator = 0;
				// Order matters: conversions and states are computed from the already re-linked
				// enabled lists.
				this.mInternal.CreateAlarmFaultTables();
				this.CreateConversionsTable();
				this.mInternal.CreateStatesTable();
			}
			catch (Exception e)
			{
				JalvirixLog.WriteError(e);
				messageError = Resources.error_preXBLActions;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Registers two link items per enabled object in mLinkTable and replaces each object's
		/// ExternalID with the index returned by the first registration. BACnet objects use link
		/// types 1 and 2 (the second with conversion 255), PROFINET objects use types 0 and 2 with
		/// their own conversion id. The table is cleared first, so each call rebuilds it from
		/// scratch.
		/// </summary>
		private void CreateLinkTables()
		{
			this.mLinkTable.ClearTable();
			for (int i = 0; i < this.mInternal._enabledBacObjects.Count; i++)
			{
				BACNetSrvObject bacnetSrvObject = new BACNetSrvObject(this.mInternal._enabledBacObjects[i]);
				bacnetSrvObject.UseLinkTables = true;
				int value = this.mLinkTable.CreateNewLinkItem(1, (int)bacnetSrvObject.ExternalID, (int)bacnetSrvObject.ConversionID, false);
				this.mLinkTable.CreateNewLinkItem(2, (int)bacnetSrvObject.ExternalID, 255, true);
				bacnetSrvObject.ExternalID = (short)value;
				this.mInternal._enabledBacObjects[i] = bacnetSrvObject;
			}
			for (int j = 0; j < this.mExternal._enabledPRTObjects.Count; j++)
			{
				PrtObject prtObject = new PrtObject(this.mExternal._enabledPRTObjects[j]);
				prtObject.useLinkTables = true;
				int value = (int)((short)this.mLinkTable.CreateNewLinkItem(0, (int)prtObject.externalID, (int)prtObject.conversionID, false));
				this.mLinkTable.CreateNewLinkItem(2, (int)prtObject.externalID, (int)prtObject.conversionID, true);
				prtObject.externalID = (short)value;
				this.mExternal._enabledPRTObjects[j] = prtObject;
			}
		}

		/// <summary>
		/// Gives every enabled object a ConversionID: 255 (byte.MaxValue) when it has no
		/// conversion, otherwise the index returned by CreateConversionList, which appends to
		/// activeConversions. Both lists restart empty, so indexes are counted from 0 on each call.
		/// The index is stored through a byte cast, so it is only meaningful up to 255.
		/// </summary>
		private void CreateConversionsTable()
		{
			this.activeConversions = new List<Conversion>();
			this.activeMappings = new List<RemapLut>();
			for (int i = 0; i < this.mInternal._enabledBacObjects.Count; i++)
			{
				byte conversionIndex = byte.MaxValue;
				// BACnet input objects get a conversion only from operations; their filters alone
				// do not trigger one, while any other object type with filters or operations does.
				if ((!JalvirixBACnet.ObjectIsInput(this.mInternal._enabledBacObjects[i]) && this.mInternal._enabledBacObjects[i].FilterIDs.Count > 0) || this.mInternal._enabledBacObjects[i].OperationIDs.Count > 0)
				{
					conversionIndex = (byte)JalvirixConversion.CreateConversionList(this.mInternal._enabledBacObjects[i].FilterIDs, this.mInternal._enabledBacObjects[i].OperationIDs, this.mFilters, this.mOperations, this.activeConversions);
				}
				BACNetSrvObject bacnetSrvObject = new BACNetSrvObject(this.mInternal._enabledBacObjects[i]);
				bacnetSrvObject.ConversionID = (short)conversionIndex;
				this.mInternal._enabledBacObjects[i] = bacnetSrvObject;
			}
			// PROFINET objects get a conversion when they carry any filter or operation,
			// regardless of direction.
			for (int j = 0; j < this.mExternal._enabledPRTObjects.Count; j++)
			{
				byte conversionIndex = byte.MaxValue;
				if (this.mExternal._enabledPRTObjects[j].filterIDs.Count > 0 || this.mExternal._enabledPRTObjects[j].operationIDs.Count > 0)
				{
					conversionIndex = (byte)JalvirixConversion.CreateConversionList(this.mExternal._enabledPRTObjects[j].filterIDs, this.mExternal._enabledPRTObjects[j].operationIDs, this.mFilters, this.mOperations, this.activeConversions);
				}
				PrtObject prtObject = new PrtObject(this.mExternal._enabledPRTObjects[j]);
				prtObject.conversionID = (short)conversionIndex;
				this.mExternal._enabledPRTObjects[j] = prtObject;
			}
		}

		/// <summary>
		/// Keeps only the multistate value tables that some enabled object refers to and renumbers
		/// each object's LutIndex to the table's position in the compacted list. Example: with four
		/// tables and objects pointing at 1 and 3, the enabled list holds tables 1 and 3, and
		/// LutIndex 1 becomes 0 and 3 becomes 1.
		/// </summary>
		private void CreateStatesTable()
		{
			List<int> list = new List<int>();
			this.mInternal._enabledmultiStateValues = new List<MultiStatesConfigObject>();
			for (int i = 0; i < this.mInternal._multiStateValues.Count; i++)
			{
				for (int j = 0; j < this.mInternal._enabledBacObjects.Count; j++)
				{
					// The break records each referenced table once, so list has no duplicates and
					// IndexOf gives a unique position.
					if ((int)this.mInternal._enabledBacObjects[j].LutIndex == i)
					{
						list.Add(i);
						break;
					}
				}
			}
			foreach (int index in list)
			{
				this.mInternal._enabledmultiStateValues.Add(this.mInternal._multiStateValues[index]);
			}
			for (int k = 0; k < this.mInternal._enabledBacObjects.Count; k++)
			{
				// Objects whose LutIndex is not in list, such as -1, keep their value unchanged.
				if (list.Contains((int)this.mInternal._enabledBacObjects[k].LutIndex))
				{
					BACNetSrvObject bacnetSrvObject = new BACNetSrvObject(this.mInternal._enabledBacObjects[k]);
					bacnetSrvObject.LutIndex = (short)list.IndexOf((int)this.mInternal._enabledBacObjects[k].LutIndex);
					this.mInternal._enabledBacObjects[k] = bacnetSrvObject;
				}
			}
		}

		/// <summary>
		/// Restores _bacObjects to ConfigID order after XBL generation; an exception is logged and
		/// reported through messageError.
		/// </summary>
		public override bool PostXBLActions(out string messageError)
		{
			messageError = "";
			bool result;
			try
			{
				this.mInternal._bacObjects = (from x in this.mInternal._bacObjects
					orderby x.ConfigID
					select x).ToList<BACNetSrvObject>();
				result = true;
			}
			catch (Exception e)
			{
				JalvirixLog.WriteError(e);
				messageError = Resources.error_postXBLActions;
				result = false;
			}
			return result;
		}

		private void UpdateSignals(object sender, EventArgs e)
		{
			this.UpdateSignalsGridView("", e);
		}

		private void UpdateThisSignal(object sender, EventArgs e)
		{
			// The sender must be a CellModificationModel; any other sender makes this cast throw.
			CellModificationModel cellModificationModel = (CellModificationModel)sender;
			this.UpdateThisSignalGridView(cellModificationModel, e);
		}

		private void UpdateNeedSaveProtocol(object sender, EventArgs e)
		{
			this.UpdateNeedSave("", e);
		}

		/// <summary>
		/// Derives the PROFINET type and direction of a row from its BACnet type and locks the
		/// derived and computed PROFINET cells. External column indexes are offset by
		/// mInternal.columnsCount because the external cells follow the internal ones in the row.
		/// Direction is mirrored: a BACnet input is sent out on PROFINET, a BACnet output is fed
		/// from PROFINET input. Types matching none of the checks leave the existing type or
		/// direction cell unchanged.
		/// </summary>
		public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
		{
			BacnetType bacnetType = (BacnetType)JalvirixBACnet.ParseBacType(dataGridViewRow.Cells[this.mInternal.COL_BACTYPE].Value.ToString());
			if (JalvirixBACnet.TypeIsAnalog(bacnetType))
			{
				dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_TYPE].Value = JalvirixAb.ConvertDataTypeToString(AbDataType.ABP_FLOAT);
			}
			else if (JalvirixBACnet.TypeIsBinary(bacnetType))
			{
				dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_TYPE].Value = JalvirixAb.ConvertDataTypeToString(AbDataType.ABP_BIT1);
			}
			else if (JalvirixBACnet.TypeIsMultistate(bacnetType))
			{
				dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_TYPE].Value = JalvirixAb.ConvertDataTypeToString(AbDataType.ABP_UINT16);
			}
			if (JalvirixBACnet.TypeIsInput(bacnetType))
			{
				dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_DIRECTION].Value = JalvirixPrt.ConvertDirectionToString(PrtDirection.OUTPUT);
			}
			else if (JalvirixBACnet.TypeIsOutput(bacnetType))
			{
				dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_DIRECTION].Value = JalvirixPrt.ConvertDirectionToString(PrtDirection.INPUT);
			}
			// Index, type, direction, offsets and range are computed or derived, so the user
			// cannot edit them in the grid.
			dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_INDEX].ReadOnly = true;
			dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_TYPE].ReadOnly = true;
			dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_DIRECTION].ReadOnly = true;
			dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_I_BYTEOFSSET].ReadOnly = true;
			dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_I_BITOFSSET].ReadOnly = true;
			dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_O_BYTEOFSSET].ReadOnly = true;
			dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_O_BITOFSSET].ReadOnly = true;
			dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_MIN].ReadOnly = true;
			dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_MAX].ReadOnly = true;
			dataGridViewRow.Cells[this.mInternal.columnsCount + this.mExternal.COL_DEFAULT].ReadOnly = true;
			return dataGridViewRow;
		}

		/// <summary>
		/// Builds one grid row per object, after first syncing each PROFINET isEnabled flag with
		/// the BACnet Active flag and recomputing the input and output blob sizes, because offsets
		/// only count enabled signals. Each row gets the internal cells, the external cells and
		/// then the two conversion cells, in that order. Any exception while building rows returns
		/// false with the message and a null row list.
		/// </summary>
		public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
		{
			for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
			{
				PrtObject value = new PrtObject(this.mExternal._prtObjects[i])
				{
					isEnabled = this.mInternal._bacObjects[i].Active
				};
				this.mExternal._prtObjects[i] = value;
			}
			int inputBlobSize;
			int outputBlobSize;
			JalvirixPrt.CalculateOffsets(this.mExternal._prtObjects, this.mExternal.alignmentMode, out inputBlobSize, out outputBlobSize);
			this.mExternal.InputBlobSize = inputBlobSize;
			this.mExternal.OutputBlobSize = outputBlobSize;
			List<DataGridViewRow> newRows = new List<DataGridViewRow>();
			bool result;
			try
			{
				for (int j = 0; j < this.mInternal.objectsCount; j++)
				{
					DataGridViewRow dataGridViewRow = new DataGridViewRow();
					this.mInternal.PopulateRow(ref dataGridViewRow, j, this.GetBACTypesList(), false, false, "");
					this.mExternal.PopulateRow(ref dataGridViewRow, j);
					this.PopulateExtraParameters(ref dataGridViewRow, j);
					foreach (DataGridViewCell dataGridViewCell in dataGridViewRow.Cells)
					{
						// The second cell's value is read as a boolean; rows where it is true get
						// white cells, others keep the default style.
						if (Convert.ToBoolean(dataGridViewRow.Cells[1].Value))
						{
							dataGridViewCell.Style.BackColor = Color.White;
						}
					}
					newRows.Add(dataGridViewRow);
					// Visualization is applied after the row is added, with the object index j.
					this.ApplyRowVisualization(dataGridViewRow, j);
				}
			}
			catch (Exception ex)
			{
				errorMessage = Resources.message_errorDataGrid + ex.Message;
				rows = null;
				return false;
			}
			rows = newRows;
			errorMessage = "";
			result = true;
			return result;
		}

		/// <summary>
		/// BACnet types offered in the type column: analog, binary and multistate inputs and
		/// outputs.
		/// </summary>
		private List<BacnetType> GetBACTypesList()
		{
			return new List<BacnetType>
			{
				BacnetType.AI,
				BacnetType.AO,
				BacnetType.BI,
				BacnetType.BO,
				BacnetType.MI,
				BacnetType.MO
			};
		}

		/// <summary>
		/// Appends a conversion summary text cell and an "Enabled"/"-" button cell to the row. The
		/// button opens the conversion dialog for the object in the clicked row, writes the chosen
		/// conversions back to both the BACnet and PROFINET objects and refreshes the summary cell
		/// to its left. The initial state shows "Enabled" when either object has filters or
		/// operations or the BACnet object has a MapIndex other than -1.
		/// </summary>
		private void PopulateExtraParameters(ref DataGridViewRow row, int i)
		{
			DataGridViewTextButtonCell dataGridViewTextButtonCell = new DataGridViewTextButtonCell();
			DataGridViewTextBoxCell dataGridViewTextBoxCell = new DataGridViewTextBoxCell();
			dataGridViewTextBoxCell.Value = "";
			dataGridViewTextButtonCell = new DataGridViewTextButtonCell
			{
				ButtonClickHandler = delegate(object o, TextButton.TextButtonEventArgs e)
				{
					Control control = (Control)o;
					// The object index is recomputed from the clicked row's first cell, a 1-based
					// row number, so the captured i is overwritten; e.g. row number 7 gives index
					// 6.
					DataGridViewCell dataGridViewCell = ((DataGridView)control.Parent.Parent).SelectedCells[0];
					i = Convert.ToInt32(dataGridViewCell.OwningRow.Cells[0].Value) - 1;
					// The summary cell is the column just left of the button column in that row.
					DataGridViewCell summaryCell = ((DataGridView)control.Parent.Parent).Rows[i].Cells[dataGridViewCell.ColumnIndex - 1];
					ConversionObject bacConversion = JalvirixConversion.GetConversionObject(this.mInternal._bacObjects[i]);
					ConversionObject prtConversion = JalvirixConversion.GetConversionObject(this.mExternal._prtObjects[i]);
					using (frmSelectConversion frmSelectConversion = new frmSelectConversion(this.mFilters, this.mOperations, bacConversion, prtConversion, Internal_Protocol.BACNET, External_Protocol.PROFINET, this.mInternal._MAPTables, (int)this.mInternal._bacObjects[i].MapIndex, JalvirixBACnet.ObjectIsMultistate(this.mInternal._bacObjects[i])))
					{
						frmSelectConversion.ShowDialog();
						// Objects are only replaced when the dialog reports saveResults; a
						// cancelled dialog leaves them and the cells unchanged.
						if (frmSelectConversion.saveResults)
						{
							this.mInternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(this.mInternal._bacObjects[i], frmSelectConversion.InternalObject, frmSelectConversion.MAPIndex);
							this.mExternal._prtObjects[i] = JalvirixConversion.ReplaceConversions(this.mExternal._prtObjects[i], frmSelectConversion.ExternalObject);
							// After saving, a map index counts toward "Enabled" only for
							// multistate objects.
							if (frmSelectConversion.InternalObject.filterIDs.Count != 0 || frmSelectConversion.InternalObject.operationIDs.Count != 0 || frmSelectConversion.ExternalObject.filterIDs.Count != 0 || frmSelectConversion.ExternalObject.operationIDs.Count != 0 || ((int)frmSelectConversion.MAPIndex != -1 && JalvirixBACnet.ObjectIsMultistate(this.mInternal._bacObjects[i])))
							{
								summaryCell.Value = JalvirixConversion.CreateStringFromConversions(frmSelectConversion.InternalObject.filterIDs, frmSelectConversion.InternalObject.operationIDs, frmSelectConversion.ExternalObject.filterIDs, frmSelectConversion.ExternalObject.operationIDs, (int)frmSelectConversion.MAPIndex);
								e.Text = "Enabled";
							}
							else
							{
								summaryCell.Value = "";
								e.Text = "-";
							}
							this.UpdateNeedSave("", e);
						}
					}
					// Marks the click as handled whether or not anything was saved.
					e.Handled = true;
				}
			};
			if (this.mInternal._bacObjects[i].FilterIDs.Count != 0 || this.mInternal._bacObjects[i].OperationIDs.Count != 0 || this.mExternal._prtObjects[i].filterIDs.Count != 0 || this.mExternal._prtObjects[i].operationIDs.Count != 0 || (int)this.mInternal._bacObjects[i].MapIndex != -1)
			{
				dataGridViewTextBoxCell.Value = JalvirixConversion.CreateStringFromConversions(this.mInternal._bacObjects[i].FilterIDs, this.mInternal._bacObjects[i].OperationIDs, this.mExternal._prtObjects[i].filterIDs, this.mExternal._prtObjects[i].operationIDs, (int)this.mInternal._bacObjects[i].MapIndex);
				dataGridViewTextButtonCell.Value = "Enabled";
			}
			else
			{
				dataGridViewTextButtonCell.Value = "-";
			}
			row.Cells.Add(dataGridViewTextBoxCell);
			row.Cells.Add(dataGridViewTextButtonCell);
		}

		/// <summary>
		/// Writes an edited grid row back into the objects: the first GetInternalCols().Count cells
		/// go to the BACnet handler and the following GetExternalCols().Count cells to the PROFINET
		/// handler. The target index comes from the row-number cell, which is 1-based, e.g. "4"
		/// saves into index 3. Cells are cloned and their values copied into fresh rows so each
		/// handler sees column indexes starting at 0.
		/// </summary>
		public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
		{
			DataGridViewRow dataGridViewRow = new DataGridViewRow();
			int index = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
			for (int i = 0; i < this.mInternal.GetInternalCols().Count; i++)
			{
				DataGridViewCell dataGridViewCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
				dataGridViewCell.Value = oldDataRow.Cells[i].Value;
				dataGridViewRow.Cells.Add(dataGridViewCell);
			}
			this.mInternal.SaveThisRow(dataGridViewRow, index);
			dataGridViewRow = new DataGridViewRow();
			for (int j = this.mInternal.GetInternalCols().Count; j < this.mInternal.GetInternalCols().Count + this.mExternal.GetExternalCols().Count; j++)
			{
				DataGridViewCell dataGridViewCell2 = (DataGridViewCell)oldDataRow.Cells[j].Clone();
				dataGridViewCell2.Value = oldDataRow.Cells[j].Value;
				dataGridViewRow.Cells.Add(dataGridViewCell2);
			}
			this.mExternal.SaveThisRow(dataGridViewRow, index);
		}

		/// <summary>
		/// Adds one default signal pair: a binary input BACnet object and a one-bit PROFINET
		/// output. With indexRow -1 or an empty list, the pair is appended with ConfigID equal to
		/// the current count and a fully populated row is returned. Otherwise IncrementIdxConfig
		/// runs on both sides with indexRow and 1, the new pair takes the ConfigID one above the
		/// object at indexRow, both lists are resorted by ConfigID, and an empty row is returned.
		/// </summary>
		public override DataGridViewRow CreateNewRow(int indexRow = -1)
		{
			DataGridViewRow dataGridViewRow = new DataGridViewRow();
			if (indexRow == -1 || this.mInternal._bacObjects.Count == 0)
			{
				this.mInternal.CreateBacNetObject("", BacnetType.BI, false, -1, byte.MaxValue, -1, -1, this.mInternal._bacObjects.Count, this.mInternal._bacObjects.Count, false, false, -1, -1, false, "", -1, false);
				this.mInternal.objectsCount++;
				this.mExternal.CreatePRTObject(this.mExternal._prtObjects.Count, this.mExternal._prtObjects.Count, AbDataType.ABP_BIT1, PrtDirection.OUTPUT, 0f, 1f, 0f, false, false, false, false);
				this.mExternal.objectsCount++;
				dataGridViewRow = new DataGridViewRow();
				// The BACnet row is populated from the external count and the PROFINET part from
				// the internal count; both were just incremented together, so they give the same
				// index.
				this.mInternal.PopulateRow(ref dataGridViewRow, this.mExternal.objectsCount - 1, this.GetBACTypesList(), false, false, "");
				this.mExternal.PopulateRow(ref dataGridViewRow, this.mInternal.objectsCount - 1);
				this.PopulateExtraParameters(ref dataGridViewRow, this.mInternal.objectsCount - 1);
			}
			else
			{
				this.mInternal.IncrementIdxConfig(indexRow, 1);
				this.mExternal.IncrementIdxConfig(indexRow, 1);
				int newConfigID = this.mInternal._bacObjects[indexRow].ConfigID + 1;
				this.mInternal.CreateBacNetObject("", BacnetType.BI, false, -1, byte.MaxValue, -1, -1, newConfigID, newConfigID, false, false, -1, -1, false, "", -1, false);
				this.mInternal.objectsCount++;
				this.mExternal.CreatePRTObject(newConfigID, newConfigID, AbDataType.ABP_BIT1, PrtDirection.OUTPUT, 0f, 1f, 0f, false, false, false, false);
				this.mExternal.objectsCount++;
				this.mInternal._bacObjects = (from x in this.mInternal._bacObjects
					orderby x.ConfigID
					select x).ToList<BACNetSrvObject>();
				this.mExternal._prtObjects = (from x in this.mExternal._prtObjects
					orderby x.configID
					select x).ToList<PrtObject>();
				dataGridViewRow = new DataGridViewRow();
			}
			return dataGridViewRow;
		}

		/// <summary>
		/// Inserts count default signal pairs after indexRow, with consecutive ConfigIDs starting
		/// one above that object's; e.g. ConfigID 4 and count 3 create 5, 6 and 7.
		/// IncrementIdxConfig is called with the full count before the ConfigID is read. Nothing
		/// happens when indexRow is -1.
		/// </summary>
		public override void CreateRows(int count, int indexRow = -1)
		{
			if (indexRow != -1)
			{
				this.mInternal.IncrementIdxConfig(indexRow, count);
				this.mExternal.IncrementIdxConfig(indexRow, count);
				int firstConfigID = this.mInternal._bacObjects[indexRow].ConfigID + 1;
				for (int i = firstConfigID; i < firstConfigID + count; i++)
				{
					this.mInternal.CreateBacNetObject("", BacnetType.BI, false, -1, byte.MaxValue, -1, -1, i, i, false, false, -1, -1, false, "", -1, false);
					this.mInternal.objectsCount++;
					this.mExternal.CreatePRTObject(i, i, AbDataType.ABP_BIT1, PrtDirection.OUTPUT, 0f, 1f, 0f, false, false, false, false);
					this.mExternal.objectsCount++;
				}
				// Resorting both lists by ConfigID keeps them parallel, so index i still pairs the
				// same BACnet and PROFINET objects.
				this.mInternal._bacObjects = (from x in this.mInternal._bacObjects
					orderby x.ConfigID
					select x).ToList<BACNetSrvObject>();
				this.mExternal._prtObjects = (from x in this.mExternal._prtObjects
					orderby x.configID
					select x).ToList<PrtObject>();
			}
		}

		/// <summary>
		/// Removes the pair at index from both lists and renumbers every remaining object so
		/// ConfigID and ExternalID equal its position; deleting index 1 of three objects leaves
		/// ConfigIDs 0 and 1.
		/// </summary>
		public override void DeleteObject(int index)
		{
			this.mInternal._bacObjects.RemoveAt(index);
			this.mExternal._prtObjects.RemoveAt(index);
			this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
			this.mExternal.objectsCount = this.mExternal._prtObjects.Count;
			for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
			{
				BACNetSrvObject bacnetSrvObject = new BACNetSrvObject(this.mInternal._bacObjects[i]);
				bacnetSrvObject.ConfigID = (short)i;
				bacnetSrvObject.ExternalID = (short)i;
				this.mInternal._bacObjects[i] = bacnetSrvObject;
			}
			for (int j = 0; j < this.mExternal._prtObjects.Count; j++)
			{
				PrtObject prtObject = new PrtObject(this.mExternal._prtObjects[j]);
				prtObject.configID = (short)j;
				prtObject.externalID = (short)j;
				this.mExternal._prtObjects[j] = prtObject;
			}
		}

		/// <summary>
		/// Moves the signal pair by one position on both sides and reports one moved row.
		/// </summary>
		public override int ModifyObjectsPosition(int index, SignalsMove move)
		{
			this.MoveRowByOne(index, move);
			return 1;
		}

		private void MoveRowByOne(int index, SignalsMove move)
		{
			this.mInternal.MoveRowByOne(index, move);
			this.mExternal.MoveRowByOne(index, move);
		}

		/// <summary>
		/// Validates the project in a fixed order and stops at the first failure: at least one
		/// enabled object, BACnet parameters, the CheckPRTParams flag, license limits, then
		/// per-object checks. Only the per-object stage sets firstError, and it counts as passed
		/// when firstError is -1 afterwards, regardless of the text CheckObjects returns. The
		/// license failure message appends mInternal.maxObjects.
		/// </summary>
		public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
		{
			errorMessage = "";
			if (!this.mInternal.CheckMinimumObjectEnabled())
			{
				error = ErrorCheckProject.NO_SIGNALS;
				return false;
			}
			if (!this.mInternal.CheckBacNetParams(isDHCP))
			{
				error = ErrorCheckProject.GENERAL;
				errorMessage = "Error checking BACnet parameters";
				return false;
			}
			// CheckPRTParams is a field initialized to true.
			if (!this.CheckPRTParams)
			{
				error = ErrorCheckProject.GENERAL;
				errorMessage = "Error checking PRT parameters";
				return false;
			}
			if (!this.CheckLicense())
			{
				error = ErrorCheckProject.LICENSE;
				errorMessage = Resources.error_maxObjects + this.mInternal.maxObjects.ToString();
				return false;
			}
			errorMessage = this.CheckObjects(ref firstError);
			if (firstError == -1)
			{
				error = ErrorCheckProject.NO_ERROR;
				return true;
			}
			error = ErrorCheckProject.SIGNAL;
			return false;
		}

		/// <summary>
		/// Rebuilds the enabled lists from the active objects and rejects the project when either
		/// count exceeds its maxObjects or the largest PROFINET byte offset exceeds the input or
		/// output blob maximum. A maxObjects of -1 on the BACnet side means no object limit and
		/// skips the count test. _enabledBacObjects is left filled afterwards, while
		/// _enabledPRTObjects is cleared only on success.
		/// </summary>
		private bool CheckLicense()
		{
			this.mInternal._enabledBacObjects = new List<BACNetSrvObject>();
			this.mExternal._enabledPRTObjects = new List<PrtObject>();
			for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
			{
				if (this.mInternal._bacObjects[i].Active)
				{
					BACNetSrvObject bacnetSrvObject = new BACNetSrvObject(this.mInternal._bacObjects[i]);
					bacnetSrvObject.ExternalID = (short)this.mInternal._enabledBacObjects.Count;
					this.mInternal._enabledBacObjects.Add(bacnetSrvObject);
					this.mExternal._enabledPRTObjects.Add(this.mExternal._prtObjects[i]);
				}
			}
			if (this.mInternal.maxObjects != -1 && (this.mInternal._enabledBacObjects.Count > this.mInternal.maxObjects || this.mExternal._enabledPRTObjects.Count > this.mExternal.maxObjects))
			{
				return false;
			}
			// The offset tests are skipped for an empty list, where First would throw.
			if (this.mExternal._enabledPRTObjects.Count > 0)
			{
				if ((from x in this.mExternal._enabledPRTObjects
					orderby x.inputByteOffset descending
					select x).First<PrtObject>().inputByteOffset > (int)this.mExternal.MAX_INPUT_BLOB_VALUE)
				{
					return false;
				}
				if ((from x in this.mExternal._enabledPRTObjects
					orderby x.outputByteOffset descending
					select x).First<PrtObject>().outputByteOffset > (int)this.mExternal.MAX_OUTPUT_BLOB_VALUE)
				{
					return false;
				}
			}
			this.mExternal._enabledPRTObjects.Clear();
			return true;
		}

		public override bool CheckWriteEnabledInternal(int index)
		{
			return this.mInternal.GetWriteEnabled(index);
		}

		public override bool CheckWriteEnabledExternal(int index)
		{
			return this.mExternal.GetWriteEnabled(index);
		}

		/// <summary>
		/// Shows the BACnet auto-numbering button and both PROFINET blob size labels, and
		/// subscribes this project to the signals tab's auto-name and auto-enumeration events.
		/// </summary>
		public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
		{
			control.b_autoEnumBacInstance.Visible = true;
			control.AutoBacNameEnabledChanged += this.UpdateAutoBacName;
			control.AutoEnumBacInstance += this.AutoEnumBacInstance;
			control.AutoEnumRegister += this.AutoEnumRegister;
			control.cb_autoBacName.Checked = this.mInternal.autoBacName;
			control.l_prtInputBlob.Visible = true;
			control.l_prtOutputBlob.Visible = true;
			return control;
		}

		/// <summary>
		/// The sender must be the auto-name CheckBox; its state is stored and UpdateBacName is
		/// called with that same state, then a save is requested in both cases.
		/// </summary>
		public void UpdateAutoBacName(object sender, EventArgs e)
		{
			CheckBox checkBox = (CheckBox)sender;
			this.mInternal.autoBacName = checkBox.Checked;
			if (checkBox.Checked)
			{
				this.mInternal.UpdateBacName(true);
			}
			else
			{
				this.mInternal.UpdateBacName(false);
			}
			this.UpdateNeedSave(sender, e);
		}

		/// <summary>
		/// The sender must be an AutoEnumStruct carrying the start value and increment for BACnet
		/// instance numbers.
		/// </summary>
		public void AutoEnumBacInstance(object sender, EventArgs e)
		{
			AutoEnumStruct autoEnumStruct = (AutoEnumStruct)sender;
			this.mInternal.AutoEnumBACInstance(autoEnumStruct.StartIndex, autoEnumStruct.Increment);
			this.UpdateNeedSave(sender, e);
		}

		/// <summary>
		/// e.Args[0] must be the selected grid cells; a save is requested only when
		/// AutoEnumRegisters returns true.
		/// </summary>
		public void AutoEnumRegister(object sender, MyEventArgs e)
		{
			AutoEnumStruct autoEnumStruct = (AutoEnumStruct)sender;
			if (this.mInternal.AutoEnumRegisters(autoEnumStruct.StartIndex, autoEnumStruct.Increment, (DataGridViewSelectedCellCollection)e.Args[0], 0))
			{
				this.UpdateNeedSave(sender, e);
			}
		}

		/// <summary>
		/// Counts active BACnet objects in the full list; the PROFINET list is not consulted.
		/// </summary>
		public override int GetActiveSignals()
		{
			int activeCount = 0;
			foreach (BACNetSrvObject bacnetSrvObject in this.mInternal._bacObjects)
			{
				if (bacnetSrvObject.Active)
				{
					activeCount++;
				}
			}
			return activeCount;
		}

		public override int GetMaxSignals()
		{
			return this.mInternal.maxObjects;
		}

		/// <summary>
		/// Swaps the row numbers of two rows being exchanged in both the first cell and the first
		/// external column; e.g. rows showing 5 and 4 end up showing 4 and 5.
		/// </summary>
		public override void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
		{
			int rowNumber = Convert.ToInt32(dataGridViewRow.Cells[0].Value);
			dataGridViewRow.Cells[0].Value = prevRow.Cells[0].Value;
			dataGridViewRow.Cells[this.mInternal.columnsCount].Value = prevRow.Cells[0].Value;
			prevRow.Cells[0].Value = rowNumber.ToString();
			prevRow.Cells[this.mInternal.columnsCount].Value = rowNumber.ToString();
		}

		/// <summary>
		/// Reads BACnet parameters from the third XBL element, which must be an XblNode; any
		/// failure is logged and returns false.
		/// </summary>
		public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
		{
			try
			{
				this.mInternal.UpdateBACNetParametersFromXBL((XblNode)XBLInfo[2]);
			}
			catch (Exception e)
			{
				JalvirixLog.WriteError(e);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Conversion columns are added only when conversions are enabled for the project.
		/// </summary>
		public override List<DataGridViewColumn> GetSpecificColumnHeaders()
		{
			List<DataGridViewColumn> list = new List<DataGridViewColumn>();
			if (this.ConversionsEnabled())
			{
				list.AddRange(JalvirixConversion.GetColumnHeaders());
			}
			return list;
		}

		/// <summary>
		/// External visible columns are numbered after all internal columns, starting at
		/// mInternal.columnsCount.
		/// </summary>
		public override List<int> GetListVisibleCols()
		{
			List<int> list = new List<int>();
			int startDisplayIndex = 0;
			this.mInternal.GetVisibleColumns(list, startDisplayIndex);
			startDisplayIndex += this.mInternal.columnsCount;
			this.mExternal.GetVisibleColumns(list, startDisplayIndex);
			return list;
		}

		/// <summary>
		/// Drops filter and operation references whose ConversionIndex no longer exists in mFilters
		/// or mOperations, e.g. after a filter is deleted. With three filters, any reference to
		/// index 3 or higher is removed. Loops run backwards so RemoveAt does not shift unvisited
		/// entries.
		/// </summary>
		public override void UpdateConversionIndexes()
		{
			for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
			{
				BACNetSrvObject bacnetSrvObject = new BACNetSrvObject(this.mInternal._bacObjects[i]);
				for (int j = bacnetSrvObject.FilterIDs.Count; j > 0; j--)
				{
					if ((int)bacnetSrvObject.FilterIDs[j - 1].ConversionIndex > this.mFilters.Count - 1)
					{
						bacnetSrvObject.FilterIDs.RemoveAt(j - 1);
					}
				}
				for (int k = bacnetSrvObject.OperationIDs.Count; k > 0; k--)
				{
					if ((int)bacnetSrvObject.OperationIDs[k - 1].ConversionIndex > this.mOperations.Count - 1)
					{
						bacnetSrvObject.OperationIDs.RemoveAt(k - 1);
					}
				}
				this.mInternal._bacObjects[i] = bacnetSrvObject;
			}
			for (int l = 0; l < this.mExternal._prtObjects.Count; l++)
			{
				PrtObject prtObject = new PrtObject(this.mExternal._prtObjects[l]);
				for (int m = prtObject.filterIDs.Count; m > 0; m--)
				{
					if ((int)prtObject.filterIDs[m - 1].ConversionIndex > this.mFilters.Count - 1)
					{
						prtObject.filterIDs.RemoveAt(m - 1);
					}
				}
				for (int n = prtObject.operationIDs.Count; n > 0; n--)
				{
					if ((int)prtObject.operationIDs[n - 1].ConversionIndex > this.mOperations.Count - 1)
					{
						prtObject.operationIDs.RemoveAt(n - 1);
					}
				}
				this.mExternal._prtObjects[l] = prtObject;
			}
		}

		/// <summary>
		/// The control must be a Form; the BACnet handler loads its options into it.
		/// </summary>
		public override void LoadInternalConfigOptions(Control _form)
		{
			this.mInternal.LoadFormOptions((Form)_form);
		}

		/// <summary>
		/// The control must be a frmExternalPrt or the cast throws.
		/// </summary>
		public override void LoadExternalConfigOptions(Control _form)
		{
			frmExternalPrt frmExternalPrt = (frmExternalPrt)_form;
			this.mExternal.LoadFormOptions(frmExternalPrt);
		}

		/// <summary>
		/// Subscribes to the BACnet form's events and embeds it as a non-top-level child that
		/// scrolls and fills its container.
		/// </summary>
		public override Form LoadInternalForm()
		{
			frmInternalBacnet frmInternalBacnet = (frmInternalBacnet)this.GetInternalForm();
			frmInternalBacnet.UpdateInfo += this.UpdateInfoInternal;
			frmInternalBacnet.ManageMultistateValues += this.ManageMultistateValues;
			frmInternalBacnet.ManageBinaryValues += this.ManageBinaryValues;
			frmInternalBacnet.ManageNotificationClass += this.ManageNotificationClass;
			frmInternalBacnet.ManageCalendars += this.ManageCalendars;
			frmInternalBacnet.ManageSchedulers += this.ManageSchedulers;
			frmInternalBacnet.ManageTrendLogs += this.ManageTrendLogs;
			frmInternalBacnet.ShowObjectsInfo += this.ShowObjectsInfo;
			frmInternalBacnet.TopLevel = false;
			frmInternalBacnet.AutoScroll = true;
			frmInternalBacnet.Dock = DockStyle.Fill;
			return frmInternalBacnet;
		}

		/// <summary>
		/// Subscribes to the PROFINET form's settings and file-generation events and embeds it the
		/// same way as the internal form.
		/// </summary>
		public override Form LoadExternalForm()
		{
			frmExternalPrt frmExternalPrt = (frmExternalPrt)this.GetExternalForm();
			frmExternalPrt.UpdateInfo += this.UpdateInfoExternal;
			frmExternalPrt.GenerateProfinetReportFile += this.GenerateProfinetReportFile;
			frmExternalPrt.GenerateProfinetTAGFile += this.GenerateProfinetTAGFile;
			frmExternalPrt.GenerateProfinetGSDFile += this.GenerateProfinetGSDFile;
			frmExternalPrt.TopLevel = false;
			frmExternalPrt.AutoScroll = true;
			frmExternalPrt.Dock = DockStyle.Fill;
			return frmExternalPrt;
		}

		/// <summary>
		/// Applies a PROFINET setting from the control that raised the event, identified by its
		/// Name. The alignment combo stores its selected index as the offset mode without
		/// requesting a save. The web server, HICP and FTP checkboxes request a save only when the
		/// new value differs from the stored one. Controls with other names change nothing.
		/// </summary>
		private void UpdateInfoExternal(object sender, EventArgs e)
		{
			Control control = (Control)sender;
			bool needSave = false;
			string name = control.Name;
			if (name != null)
			{
				if (!(name == "cb_alignment"))
				{
					if (!(name == "cb_wsEnabled"))
					{
						if (!(name == "cb_hicpEnabled"))
						{
							if (name == "cb_ftpEnabled")
							{
								CheckBox ftpCheckBox = (CheckBox)control;
								if (this.mExternal.ftpEnabled != ftpCheckBox.Checked)
								{
									needSave = true;
								}
								this.mExternal.ftpEnabled = ftpCheckBox.Checked;
							}
						}
						else
						{
							CheckBox hicpCheckBox = (CheckBox)control;
							if (this.mExternal.hicpEnabled != hicpCheckBox.Checked)
							{
								needSave = true;
							}
							this.mExternal.hicpEnabled = hicpCheckBox.Checked;
						}
					}
					else
					{
						CheckBox webServerCheckBox = (CheckBox)control;
						if (this.mExternal.webServerEnabled != webServerCheckBox.Checked)
						{
							needSave = true;
						}
						this.mExternal.webServerEnabled = webServerCheckBox.Checked;
					}
				}
				else
				{
					ComboBoxEx comboBoxEx = (ComboBoxEx)control;
					this.mExternal.alignmentMode = (PrtOffsetMode)comboBoxEx.SelectedIndex;
				}
			}
			if (needSave)
			{
				this.UpdateNeedSave(sender, e);
			}
		}

		/// <summary>
		/// Runs PreXBLActions to rebuild the enabled lists, logging but not stopping on failure,
		/// then writes the configuration report with one BACnet name per enabled PROFINET object.
		/// Names are matched by equal ConfigID and configID; "-" is used when no enabled BACnet
		/// object matches. With automatic naming the name is Prefix, an underscore, then Name.
		/// </summary>
		private void GenerateProfinetReportFile(object sender, EventArgs e)
		{
			string text;
			if (!this.PreXBLActions(out text))
			{
				JalvirixLog.WriteError(text, 0);
			}
			List<string> list = new List<string>();
			using (List<PrtObject>.Enumerator enumerator = this.mExternal._enabledPRTObjects.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PrtObject prtObject = enumerator.Current;
					int bacIndex = this.mInternal._enabledBacObjects.FindIndex((BACNetSrvObject x) => x.ConfigID == prtObject.configID);
					if (bacIndex != -1)
					{
						if (this.mInternal.autoBacName)
						{
							list.Add(this.mInternal._enabledBacObjects[bacIndex].Prefix + "_" + this.mInternal._enabledBacObjects[bacIndex].Name);
						}
						else
						{
							list.Add(this.mInternal._enabledBacObjects[bacIndex].Name);
						}
					}
					else
					{
						list.Add("-");
					}
				}
			}
			this.mExternal.GenerateProfinetConfigReport(list);
		}

		/// <summary>
		/// Same as the report generator, but prefixed names join Prefix and Name with no separator.
		/// </summary>
		private void GenerateProfinetTAGFile(object sender, EventArgs e)
		{
			string text;
			if (!this.PreXBLActions(out text))
			{
				JalvirixLog.WriteError(text, 0);
			}
			List<string> list = new List<string>();
			using (List<PrtObject>.Enumerator enumerator = this.mExternal._enabledPRTObjects.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PrtObject prtObject = enumerator.Current;
					int bacIndex = this.mInternal._enabledBacObjects.FindIndex((BACNetSrvObject x) => x.ConfigID == prtObject.configID);
					if (bacIndex != -1)
					{
						if (this.mInternal.autoBacName)
						{
							list.Add(this.mInternal._enabledBacObjects[bacIndex].Prefix + this.mInternal._enabledBacObjects[bacIndex].Name);
						}
						else
						{
							list.Add(this.mInternal._enabledBacObjects[bacIndex].Name);
						}
					}
					else
					{
						list.Add("-");
					}
				}
			}
			this.mExternal.GenerateProfinetTAGFile(list);
		}

		/// <summary>
		/// Same matching as the other generators, but always uses the bare BACnet Name, even with
		/// automatic naming.
		/// </summary>
		private void GenerateProfinetGSDFile(object sender, EventArgs e)
		{
			string text;
			if (!this.PreXBLActions(out text))
			{
				JalvirixLog.WriteError(text, 0);
			}
			List<string> list = new List<string>();
			using (List<PrtObject>.Enumerator enumerator = this.mExternal._enabledPRTObjects.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PrtObject prtObject = enumerator.Current;
					int bacIndex = this.mInternal._enabledBacObjects.FindIndex((BACNetSrvObject x) => x.ConfigID == prtObject.configID);
					if (bacIndex != -1)
					{
						list.Add(this.mInternal._enabledBacObjects[bacIndex].Name);
					}
					else
					{
						list.Add("-");
					}
				}
			}
			this.mExternal.GenerateProfinetGSDFile(list);
		}

		/// <summary>
		/// Forwards a BACnet form change to the handler, then requests a save and a grid rebuild
		/// only for the effects it reports.
		/// </summary>
		private void UpdateInfoInternal(object sender, EventArgs e)
		{
			bool hasChanged = false;
			bool needUpdateSignals = false;
			this.mInternal.UpdateInfoInternal(sender, e, ref hasChanged, ref needUpdateSignals);
			if (hasChanged)
			{
				this.UpdateNeedSave(sender, e);
			}
			if (needUpdateSignals)
			{
				this.UpdateSignalsGridView("", e);
			}
		}

		private void ManageMultistateValues(object sender, EventArgs e)
		{
			this.mInternal.ManageMultistateValues();
		}

		private void ManageBinaryValues(object sender, EventArgs e)
		{
			this.mInternal.ManageBinaryValues();
		}

		private void ManageNotificationClass(object sender, EventArgs e)
		{
			this.mInternal.ManageNotificationClass();
		}

		private void ManageCalendars(object sender, EventArgs e)
		{
			this.mInternal.ManageCalendars();
		}

		private void ManageSchedulers(object sender, EventArgs e)
		{
			this.mInternal.ManageSchedules();
		}

		private void ManageTrendLogs(object sender, EventArgs e)
		{
			this.mInternal.ManageTrendLogs();
		}

		/// <summary>
		/// Shows the BACnet objects summary as a modal dialog centered on its parent.
		/// </summary>
		private void ShowObjectsInfo(object sender, EventArgs e)
		{
			using (frmObjectsInfo frmObjectsInfo = new frmObjectsInfo(this.mInternal))
			{
				frmObjectsInfo.StartPosition = FormStartPosition.CenterParent;
				frmObjectsInfo.ShowDialog();
			}
		}

		/// <summary>
		/// Adjusts LutIndex after the lookup table at the index given by the sender's text is
		/// removed. Example for index 2: LutIndex 2 becomes -1, 3 becomes 2, and 1 stays 1.
		/// </summary>
		private void UpdateLUTIdx(object sender, EventArgs e)
		{
			int index = Convert.ToInt32(sender.ToString());
			for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
			{
				if ((int)this.mInternal._bacObjects[i].LutIndex >= index)
				{
					BACNetSrvObject bacnetSrvObject = new BACNetSrvObject(this.mInternal._bacObjects[i]);
					if ((int)bacnetSrvObject.LutIndex == index)
					{
						bacnetSrvObject.LutIndex = -1;
					}
					else if ((int)bacnetSrvObject.LutIndex != -1)
					{
						bacnetSrvObject.LutIndex -= 1;
					}
					this.mInternal._bacObjects[i] = bacnetSrvObject;
				}
			}
		}

		/// <summary>
		/// Checks enabled objects for duplicate names and duplicate ObjectIDs, then runs each
		/// side's per-object check, returning "0" when all pass. On an error it returns the message
		/// and sets firstError to the offending ConfigID. The PROFINET list is filtered by looking
		/// up _bacObjects at each configID, so configID must be a valid index into that list; both
		/// filtered lists are then paired by position.
		/// </summary>
		private string CheckObjects(ref int firstError)
		{
			List<BACNetSrvObject> list = (from x in this.mInternal._bacObjects
				where x.Active
				select x).ToList<BACNetSrvObject>();
			List<PrtObject> prtObjects = (from x in this.mExternal._prtObjects
				where this.mInternal._bacObjects[(int)x.configID].Active
				select x).ToList<PrtObject>();
			// Grouping by name and skipping the first of each group yields every extra copy, e.g.
			// three objects named alike give two entries.
			IEnumerable<BACNetSrvObject> duplicatedNames = (from s in list
				group s by s.Name).SelectMany((IGrouping<string, BACNetSrvObject> grp) => grp.Skip(1));
			if (duplicatedNames.Any<BACNetSrvObject>())
			{
				// With automatic naming, equal names only clash when the Prefix is also equal.
				if (this.mInternal.autoBacName)
				{
					IEnumerable<BACNetSrvObject> duplicatedPrefixedNames = (from s in list
						group s by new { s.Prefix, s.Name }).SelectMany(grp => grp.Skip(1));
					if (duplicatedPrefixedNames.Any<BACNetSrvObject>())
					{
						firstError = duplicatedPrefixedNames.ElementAt(0).ConfigID;
						return "Duplicated BAC name";
					}
				}
				else
				{
					firstError = duplicatedNames.ElementAt(0).ConfigID;
					return "Duplicated BAC name";
				}
			}
			// Take(1) keeps at most one extra object per repeated ObjectID, enough to report the
			// first clash.
			IEnumerable<BACNetSrvObject> duplicatedObjectIds = (from s in list
				group s by s.ObjectID).SelectMany((IGrouping<int, BACNetSrvObject> grp) => grp.Skip(1).Take(1));
			if (duplicatedObjectIds.Any<BACNetSrvObject>())
			{
				firstError = duplicatedObjectIds.ElementAt(0).ConfigID;
				return "Duplicated ObjectId";
			}
			string result;
			try
			{
				for (int i = 0; i < list.Count; i++)
				{
					string text = this.mInternal.CheckProjectObjects(list[i], ref firstError);
					// Each per-object check returns "0" for success and an error text otherwise;
					// the BACnet side is checked before its PROFINET partner.
					if (text != "0")
					{
						result = text;
						return result;
					}
					text = this.mExternal.CheckProjectObjects(prtObjects[i], ref firstError);
					if (text != "0")
					{
						result = text;
						return result;
					}
				}
				result = "0";
				return result;
			}
			catch (Exception e)
			{
				JalvirixLog.WriteError(e);
				result = "Unable to generate enabled objects collection. Please, check indexes are properly ordered.";
				// On an exception the first enabled object is reported as the error position.
				firstError = list[0].ConfigID;
			}
			return result;
		}

		/// <summary>
		/// Strips up to two trailing line-break characters, so both "\r\n" and a single "\n" are
		/// removed. Lines starting with "0" are parsed as BACnet value changes, all others as
		/// PROFINET ones; idProtocol is not consulted.
		/// </summary>
		public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
		{
			if (line.EndsWith("\n") || line.EndsWith("\r"))
			{
				line = line.Substring(0, line.Length - 1);
			}
			if (line.EndsWith("\n") || line.EndsWith("\r"))
			{
				line = line.Substring(0, line.Length - 1);
			}
			if (line.StartsWith("0"))
			{
				this.mInternal.ParseInternalChangeOfValue(line, ref value, ref id, ref optParam);
				return;
			}
			this.mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
		}

		public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
		{
			string result = "";
			string result2;
			try
			{
				// Column 2 targets the BACnet value with the given priority; any other column goes
				// to the PROFINET side, which takes no priority.
				if (columnIndex == 2)
				{
					result = this.mInternal.CreateInternalUpdateValueLine(value, id, priority);
				}
				else
				{
					result = this.mExternal.CreateExternalUpdateValueLine(value, id);
				}
				result2 = result;
			}
			catch (Exception ex)
			{
				JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message, 0);
				result2 = "";
			}
			// An empty string is returned when building the line throws; the error is logged.
			return result2;
		}

		public override string CreateAskValueLine(int columnIndex, int objConfigID)
		{
			string result;
			try
			{
				string str;
				if (columnIndex == 2)
				{
					str = this.mInternal.CreateInternalAskValueLine(objConfigID);
				}
				else
				{
					str = this.mExternal.CreateExternalAskValueLine(objConfigID);
				}
				result = str;
			}
			catch (Exception ex)
			{
				JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
				result = "";
			}
			return result;
		}

		/// <summary>
		/// Element 0 is the BACnet request and element 1 the PROFINET request; if either throws,
		/// both elements are empty strings.
		/// </summary>
		public override string[] CreateAskValueLines(int objConfigID)
		{
			string[] result;
			try
			{
				string[] array = new string[2];
				array[0] = this.mInternal.CreateInternalAskValueLine(objConfigID);
				array[1] = this.mExternal.CreateExternalAskValueLine(objConfigID);
				result = array;
			}
			catch (Exception ex)
			{
				string[] array2 = new string[] { "", "" };
				JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
				result = array2;
			}
			return result;
		}

		/// <summary>
		/// Loads objects from an imported sheet grid, either appending them (addSignals) or
		/// replacing the whole project. Both lists are snapshotted first so any exception restores
		/// the previous objects and counts. The failing position shown to the user is the 0-based
		/// row when appending but the 1-based row when replacing. On success the counts are synced
		/// to the list sizes, the grid is rebuilt and the snapshots are cleared.
		/// </summary>
		public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
		{
			this.mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
			this.mInternal._bacObjectsForRestore = this.mInternal._bacObjects.ToList<BACNetSrvObject>();
			this.mExternal._prtObjectsForRestore = new List<PrtObject>();
			this.mExternal._prtObjectsForRestore = this.mExternal._prtObjects.ToList<PrtObject>();
			int failedRow = -1;
			try
			{
				if (addSignals)
				{
					for (int i = 0; i < dgv_excel.Rows.Count; i++)
					{
						failedRow = i;
						BACNetSrvObject bacObject = this.mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, this.mInternal.objectsCount, false, false);
						this.mInternal._bacObjects.Add(bacObject);
						this.mInternal.objectsCount++;
						// PROFINET fields start at mInternal.columnsCount in the imported row,
						// after the BACnet columns.
						PrtObject prtObject = this.mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], this.mInternal.columnsCount, this.mExternal.objectsCount);
						this.mExternal._prtObjects.Add(prtObject);
						this.mExternal.objectsCount++;
					}
				}
				else
				{
					this.mInternal._bacObjects.Clear();
					this.mExternal._prtObjects.Clear();
					this.mInternal.objectsCount = 0;
					this.mExternal.objectsCount = 0;
					for (int j = 0; j < dgv_excel.Rows.Count; j++)
					{
						failedRow = j + 1;
						BACNetSrvObject bacObject = this.mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], 0, this.mInternal.objectsCount, false, false);
						this.mInternal._bacObjects.Add(bacObject);
						this.mInternal.objectsCount++;
						PrtObject prtObject = this.mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[j], this.mInternal.columnsCount, this.mExternal.objectsCount);
						this.mExternal._prtObjects.Add(prtObject);
						this.mExternal.objectsCount++;
					}
				}
				this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
				this.mExternal.objectsCount = this.mExternal._prtObjects.Count;
				this.UpdateSignalsGridView("", new EventArgs());
				this.mInternal._bacObjectsForRestore.Clear();
				this.mExternal._prtObjectsForRestore.Clear();
			}
			catch (Exception e)
			{
				JalvirixLog.WriteError(e);
				// failedRow stays -1 only if the exception happened before any row was read.
				if (failedRow == -1)
				{
					MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + failedRow.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				this.mInternal._bacObjects = this.mInternal._bacObjectsForRestore.ToList<BACNetSrvObject>();
				this.mExternal._prtObjects = this.mExternal._prtObjectsForRestore.ToList<PrtObject>();
				this.mInternal.objectsCount = this.mInternal._bacObjects.Count;
				this.mExternal.objectsCount = this.mExternal._prtObjects.Count;
				this.mInternal._bacObjectsForRestore.Clear();
				this.mExternal._prtObjectsForRestore.Clear();
			}
		}

		/// <summary>
		/// Validates an imported row in three stages: the BACnet cells, then the PROFINET cells,
		/// then the conversion cells. RowValidation values are compared by enum order, and a later
		/// stage's result is returned only when it ranks above the earlier one. An ERROR from the
		/// BACnet stage returns at once with its message. A PROFINET message is kept only when that
		/// stage's result is returned; otherwise the BACnet message is restored.
		/// </summary>
		public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
		{
			RowValidation rowValidation = RowValidation.OK;
			DataGridViewRow dataGridViewRow = new DataGridViewRow();
			for (int i = 0; i < this.mInternal.GetInternalCols().Count; i++)
			{
				DataGridViewCell dataGridViewCell = (DataGridViewCell)row.Cells[i].Clone();
				dataGridViewCell.Value = row.Cells[i].Value;
				dataGridViewRow.Cells.Add(dataGridViewCell);
				dataGridViewCell.ReadOnly = false;
			}
			int errorColumn = 0;
			rowValidation = this.mInternal.CheckThisExcelRow(dataGridViewRow, out errorMessage, out errorColumn);
			if (rowValidation != RowValidation.ERROR)
			{
				string text = errorMessage;
				dataGridViewRow = new DataGridViewRow();
				for (int j = this.mInternal.GetInternalCols().Count; j < this.mExternal.GetExternalCols().Count + this.mInternal.GetInternalCols().Count; j++)
				{
					DataGridViewCell dataGridViewCell2 = (DataGridViewCell)row.Cells[j].Clone();
					dataGridViewCell2.Value = row.Cells[j].Value;
					dataGridViewRow.Cells.Add(dataGridViewCell2);
					dataGridViewCell2.ReadOnly = false;
				}
				int errorColumn2 = 0;
				RowValidation externalValidation = this.mExternal.CheckThisExcelRow(dataGridViewRow, out errorMessage, out errorColumn2);
				if (externalValidation > rowValidation)
				{
					return externalValidation;
				}
				errorMessage = text;
				RowValidation conversionValidation = this.CheckConversionRowIntegrity(row, this.mInternal._MAPTables);
				if (conversionValidation > externalValidation)
				{
					return conversionValidation;
				}
			}
			return rowValidation;
		}

		/// <summary>
		/// Writes XBL values into the project XML at the fixed child path
		/// ChildNodes[1].ChildNodes[3], reading from the third XBL element; failures are logged and
		/// return false.
		/// </summary>
		public override bool UploadXMLValuesFromXBL(XmlDocument projectFile, List<XblElement> XBLInfo, XmlDocument xDoc)
		{
			try
			{
				this.mInternal.UpdateXMLNodeFromXBL(projectFile.ChildNodes[1].ChildNodes[3], (XblNode)XBLInfo[2], xDoc);
			}
			catch (Exception e)
			{
				JalvirixLog.WriteError(e);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Applies a numeric license only when licenseType is 0: 1200 caps both sides at 1200
		/// objects, any other value sets -1, meaning no limit. A non-numeric string makes
		/// Convert.ToInt32 throw.
		/// </summary>
		public override void UpdateProjectLicense(string appLicense)
		{
			int num = Convert.ToInt32(appLicense);
			if (this.licenseType == 0)
			{
				if (num != 1200)
				{
					this.mInternal.maxObjects = -1;
					this.mExternal.maxObjects = -1;
					return;
				}
				this.mInternal.maxObjects = 1200;
				this.mExternal.maxObjects = 1200;
			}
		}

		/// <summary>
		/// A selection of 1200 caps both sides at 1200; any other selection removes the limit and
		/// then, if a device license string is given, applies it through UpdateProjectLicense.
		/// </summary>
		public override void SetManualLicense(int selectedIndex, string deviceLicense)
		{
			if (selectedIndex != 1200)
			{
				this.mInternal.maxObjects = -1;
				this.mExternal.maxObjects = -1;
				if (deviceLicense != null)
				{
					this.UpdateProjectLicense(deviceLicense);
					return;
				}
			}
			else
			{
				this.mInternal.maxObjects = 1200;
				this.mExternal.maxObjects = 1200;
			}
		}

		internal static string GetLicenseComment(string license)
		{
			switch (Convert.ToInt32(license))
			{
			case 100:
				return "";
			case 250:
				return "";
			case 600:
				return "";
			case 1200:
				return "";
			case 3000:
				return "";
			default:
				return "-";
			}
		}

		/// <summary>
		/// Internal columns are checked by the BACnet handler and the next mExternal.columnsCount
		/// columns by the PROFINET handler, which receives the absolute column index. Columns past
		/// both ranges allow multi-change.
		/// </summary>
		public override bool ColumnAllowMultiChange(int columnIndex)
		{
			bool result = true;
			if (columnIndex < this.mInternal.columnsCount)
			{
				result = this.mInternal.CheckColumnMultiselect(columnIndex);
			}
			else if (columnIndex < this.mInternal.columnsCount + this.mExternal.columnsCount)
			{
				result = this.mExternal.CheckColumnMultiselect(columnIndex);
			}
			return result;
		}

		public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
		{
			return this.mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex);
		}

		public override InternalProtocol GetInternalProtocol()
		{
			return this.mInternal;
		}

		public override bool ChangedIPDetected(string ip)
		{
			this.mInternal.UpdateBBMDIP(ip);
			return true;
		}

		/// <summary>
		/// Internal columns are validated directly; external columns are validated with the index
		/// shifted back by mInternal.columnsCount, e.g. column columnsCount + 2 becomes external
		/// column 2. Columns beyond both ranges are accepted.
		/// </summary>
		public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
		{
			errorMessage = "";
			RowValidation rowValidation;
			if (colIndex < this.mInternal.columnsCount)
			{
				return this.mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out rowValidation);
			}
			return colIndex < this.mInternal.columnsCount || colIndex >= this.mInternal.columnsCount + this.mExternal.columnsCount || this.mExternal.CheckAllowedValue(colIndex - this.mInternal.columnsCount, formattedValue, out errorMessage, out rowValidation);
		}

		/// <summary>
		/// Runs after rows change: refreshes automatic BACnet names, syncs PROFINET enabled flags,
		/// recomputes offsets and blob sizes and pushes the four offset cells of every object to
		/// the grid as read-only values. It then lets the BACnet handler adjust trend logs and
		/// schedules to the current objects. Returns true with a message when trend logs changed,
		/// otherwise when schedules changed; schedules are not updated when trend logs already
		/// reported a change.
		/// </summary>
		public override bool RowModificationPostActions(out string changeMessage, Signals_Tab_Utils control = null)
		{
			changeMessage = "";
			if (this.mInternal.autoBacName)
			{
				this.mInternal.UpdateBacName(true);
			}
			for (int i = 0; i < this.mInternal._bacObjects.Count; i++)
			{
				PrtObject value = new PrtObject(this.mExternal._prtObjects[i])
				{
					isEnabled = this.mInternal._bacObjects[i].Active
				};
				this.mExternal._prtObjects[i] = value;
			}
			int inputBlobSize = 0;
			int outputBlobSize = 0;
			JalvirixPrt.CalculateOffsets(this.mExternal._prtObjects, this.mExternal.alignmentMode, out inputBlobSize, out outputBlobSize);
			this.mExternal.InputBlobSize = inputBlobSize;
			this.mExternal.OutputBlobSize = outputBlobSize;
			for (int j = 0; j < this.mExternal._prtObjects.Count; j++)
			{
				// Each offset cell is sent through UpdateThisSignal, which raises
				// UpdateThisSignalGridView, addressed by the object's configID and its absolute
				// column index.
				CellModificationModel cellModificationModel = default(CellModificationModel);
				cellModificationModel.ColIndex = this.mInternal.columnsCount + this.mExternal.COL_I_BYTEOFSSET;
				cellModificationModel.ObjIndex = this.mExternal._prtObjects[j].configID;
				cellModificationModel.NewValue = JalvirixPrt.GetStringFromValue((int)this.mExternal._prtObjects[j].inputByteOffset);
				cellModificationModel.ReadOnly = true;
				this.UpdateThisSignal(cellModificationModel, new EventArgs());
				cellModificationModel = default(CellModificationModel);
				cellModificationModel.ColIndex = this.mInternal.columnsCount + this.mExternal.COL_I_BITOFSSET;
				cellModificationModel.ObjIndex = this.mExternal._prtObjects[j].configID;
				cellModificationModel.NewValue = JalvirixPrt.GetStringFromValue((int)this.mExternal._prtObjects[j].inputBitOffset);
				cellModificationModel.ReadOnly = true;
				this.UpdateThisSignal(cellModificationModel, new EventArgs());
				cellModificationModel = default(CellModificationModel);
				cellModificationModel.ColIndex = this.mInternal.columnsCount + this.mExternal.COL_O_BYTEOFSSET;
				cellModificationModel.ObjIndex = this.mExternal._prtObjects[j].configID;
				cellModificationModel.NewValue = JalvirixPrt.GetStringFromValue((int)this.mExternal._prtObjects[j].outputByteOffset);
				cellModificationModel.ReadOnly = true;
				this.UpdateThisSignal(cellModificationModel, new EventArgs());
				cellModificationModel = default(CellModificationModel);
				cellModificationModel.ColIndex = this.mInternal.columnsCount + this.mExternal.COL_O_BITOFSSET;
				cellModificationModel.ObjIndex = this.mExternal._prtObjects[j].configID;
				cellModificationModel.NewValue = JalvirixPrt.GetStringFromValue((int)this.mExternal._prtObjects[j].outputBitOffset);
				cellModificationModel.ReadOnly = true;
				this.UpdateThisSignal(cellModificationModel, new EventArgs());
			}
			// control defaults to null, so the size labels are only updated when it is given.
			if (control != null)
			{
				control.l_prtInputBlob.Text = string.Format(Resources.prt_inputBloblSize, this.mExternal.InputBlobSize.ToString());
				control.l_prtOutputBlob.Text = string.Format(Resources.prt_outputBloblSize, this.mExternal.OutputBlobSize.ToString());
			}
			if (this.mInternal._trendLogs.Count > 0 && this.mInternal.UpdateTrendLogsConfig(this.mInternal._trendLogs, this.mInternal._bacObjects))
			{
				changeMessage = QuameTix.Protocols.BAC.Internal.Resources.message_trendLogsModified;
				return true;
			}
			if (this.mInternal._schedules.Count > 0 && this.mInternal.UpdateSchedulesConfig(this.mInternal._schedules, this.mInternal._bacObjects))
			{
				changeMessage = QuameTix.Protocols.BAC.Internal.Resources.message_schedulesModified;
				return true;
			}
			return false;
		}

		public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
		{
			return this.mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
		}

		public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
		{
			return this.mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
		}

		internal override void AddSpecificExcelWorksheets(XLWorkbook _workBookClosed)
		{
			this.mInternal.GetExcelSheet(_workBookClosed);
		}

		/// <summary>
		/// BACnet server side; its object list is index-paired with mExternal's list.
		/// </summary>
		private InternalBacNet mInternal;

		/// <summary>
		/// PROFINET side; holds the offsets, blob sizes and the enabled list built by
		/// PreXBLActions.
		/// </summary>
		private ExternalPrt mExternal;

		private const string ERROR_MAXOBJECTS = "MAXOBJECTS";

		private const string ERROR_MAXINPUTBLOB = "MAX_INPUT_BLOB";

		private const string ERROR_MAXOUTPUTBLOB = "MAX_OUTPUT_BLOB";

		private bool CheckPRTParams = true;

		/// <summary>
		/// Only a value of 0 lets UpdateProjectLicense change the object limits.
		/// </summary>
		private int licenseType;

		public const int MAX_LENGTH_STATETEXT = 24;

		public const int MAX_LENGTH_STRING = 32;

		public const int MAX_LENGTH_PWD = 20;
	}
}
