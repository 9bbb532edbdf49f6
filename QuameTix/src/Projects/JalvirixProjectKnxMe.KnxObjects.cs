/*
 * Builds the KNX objects that mirror signals of an ME unit, and routes the editor's grid, form and
 * diagnostic calls to the internal KNX side (mInternal) or the external ME side (mExternal).
 * CreateKNXMEObject gathers a datapoint type, a name, a sending group address, extra addresses, an
 * allowed-values text and five flags for one signal, then passes them all to
 * mInternal.CreateKNXObject. The stored entries in AddressesStorer win; where none exist, defaults
 * are used. Grid columns are numbered with the internal columns first and the external columns
 * after them, and every column-aware override keeps that layout. Two parallel lookup tables, keyed
 * by signal index, supply datapoint text and allowed-value text. A group index of -1 selects the
 * general-signal table and any other value selects the controller-signal table.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuameTix.Projects
{
	public partial class JalvirixProjectKnxMe : JalvirixProject
	{
		#region PRIVATE_METHODS

		/// <summary>
		/// Creates one KNX object for the signal idxSignal of ME unit g50Index, where groupIdx -1
		/// means a general signal. idxConfigOffset is passed as both of the first two arguments of
		/// CreateKNXObject, and updateGA, isVirtual and isGeneral go through unchanged. The
		/// datapoint type, the name and the allowed values all choose their table from groupIdx, so
		/// these three lookups stay in step.
		/// </summary>
		private void CreateKNXMEObject(int groupIdx, int g50Index, int idxSignal, int idxConfigOffset, bool isStatus, bool enabled, int updateGA, bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
		{
			bool _ga = AddressesStorer.GetActiveFromUnit(enabled, idxSignal, groupIdx, -1, g50Index);
			// The general/controller table choice comes from groupIdx == -1 and not from the
			// isGeneral parameter, which is only forwarded to CreateKNXObject.
			string dpt = GetDPTString(idxSignal, groupIdx == -1);
			string name = GetSignalName(idxSignal, groupIdx == -1);
			// Gives the stored group address when the storer has an entry for this signal;
			// otherwise it gives the computed default.
			string send = GetSendingGAFromMEUnit(groupIdx, idxSignal, g50Index);
			string extra = AddressesStorer.GetAddressExtraFromUnit("", idxSignal, groupIdx, -1, g50Index, false);
			string value_tool = GetAllowedValues(groupIdx, idxSignal);
			bool U, T, I, W, R;
			// Gives stored flags when present; otherwise it gives defaults based on isStatus.
			SetFlagsFromMEUnit(isStatus, groupIdx, idxSignal, g50Index, out U, out T, out I, out W, out R);

			mInternal.CreateKNXObject(idxConfigOffset, idxConfigOffset, dpt, name, U, T, I, W, R, _ga, 3, 0, updateGA, send, extra, true, isVirtual, isGeneral, value_tool, -1, false);
		}

		/// <summary>
		/// Returns the group address saved by the user for this signal key. When no entry exists,
		/// it falls back to GetDefaultGAValue. The Contains check uses the same key tuple as
		/// GetAddress, so GetAddress is reached only for keys that exist.
		/// </summary>
		private string GetSendingGAFromMEUnit(int groupIndex, int signalIdx, int g50Index)
		{
			if (AddressesStorer.Contains(signalIdx, groupIndex, -1, g50Index, false))
				return AddressesStorer.GetAddress(signalIdx, groupIndex, -1, g50Index, false);
			else
				return GetDefaultGAValue(g50Index, groupIndex, signalIdx);
		}

		/// <summary>
		/// Produces the five KNX communication flags for one signal. Parsing is delegated to
		/// JalvirixKnx.GetFlagsFromString when a non-empty flag string is stored. With no string, a
		/// status object is set to transmit and read, and a command object is set to write only.
		/// For example, isStatus=true gives u=false, t=true, i=false, w=false, r=true.
		/// isStatus=false gives u=false, t=false, i=false, w=true, r=false.
		/// </summary>
		private void SetFlagsFromMEUnit(bool isStatus, int groupIndex, int signalIdx, int g50Index, out bool u, out bool t, out bool i, out bool w, out bool r)
		{
			string flags = null;
			if (AddressesStorer.Contains(signalIdx, groupIndex, -1, g50Index, false))
				flags = AddressesStorer.GetAddressFlags(signalIdx, groupIndex, -1, g50Index, false);

			// The null test covers a signal with no stored entry. The empty test covers an entry
			// whose flag string is blank. Both cases use the defaults below.
			if (String.IsNullOrEmpty(flags))
			{
				u = false; 
				t = isStatus;
				i = false;
				w = !isStatus;
				r = isStatus;
			}
			else
			{
				Protocols.KNX.JalvirixKnx.GetFlagsFromString(flags, out u, out t, out i, out w, out r);
			}
		}

		/// <summary>
		/// Maps a signal index to its KNX datapoint description. isGeneral picks the general table,
		/// which covers indexes 0..14, or the controller table, which covers 0..133. Any index
		/// outside the chosen table returns an empty string. The indexes match those of
		/// GetAllowedValues, so one index describes the same signal in both methods.
		/// </summary>
		private string GetDPTString(int idxSignal, bool isGeneral)
		{
			if (isGeneral)
			{
				switch (idxSignal)
				{
					// General Signals
					case 0: return "1.005: alarm";
					case 1: return "1.015: reset";
					case 2: return "1.001: switch";
					case 3: return "20.105: HVAC ContrMode";
					case 4: return "5.x: (8-bit, Unsigned Value)";
					case 5: return "5.x: (8-bit, Unsigned Value)";
					case 6: return "5.x: (8-bit, Unsigned Value)";
					case 7: return "5.x: (8-bit, Unsigned Value)";
					case 8: return "5.010: counter pulses (0..255)";
					case 9: return "5.010: counter pulses (0..255)";
					case 10: return "1.001: switch";
					case 11: return "5.010: counter pulses (0..255)";
					case 12: return "1.001: switch";
					case 13: return "1.001: switch";
					case 14: return "9.001: temperature (ºC)";

					default: return "";
				}
			}
			else
			{
				switch (idxSignal)
				{
					// Controller Signals
					case 0: return "1.001: switch";
					case 1: return "1.001: switch";
					case 2: return "20.105: HVAC ContrMode";
					case 3: return "20.105: HVAC ContrMode";
					case 4: return "5.x: (8-bit, Unsigned Value)";
					case 5: return "5.x: (8-bit, Unsigned Value)";
					case 6: return "5.x: (8-bit, Unsigned Value)";
					case 7: return "5.x: (8-bit, Unsigned Value)";
					case 8: return "1.100: cooling/heating";
					case 9: return "1.100: cooling/heating";
					case 10: return "5.001: percentage (0..100%)";
					case 11: return "5.001: percentage (0..100%)";
					case 12: return "1.001: switch";
					case 13: return "1.001: switch";
					case 14: return "1.001: switch";
					case 15: return "1.001: switch";
					case 16: return "1.001: switch";
					case 17: return "1.001: switch";
					case 18: return "1.001: switch";
					case 19: return "1.001: switch";
					case 20: return "1.001: switch";
					case 21: return "1.001: switch";
					case 22: return "1.001: switch";
					case 23: return "1.001: switch";
					case 24: return "1.001: switch";
					case 25: return "1.001: switch";
					case 26: return "1.001: switch";
					case 27: return "1.001: switch";
					case 28: return "5.x: (8-bit, Unsigned Value)";
					case 29: return "5.x: (8-bit, Unsigned Value)";
					case 30: return "1.001: switch";
					case 31: return "1.001: switch";
					case 32: return "1.001: switch";
					case 33: return "1.001: switch";
					case 34: return "1.001: switch";
					case 35: return "1.001: switch";
					case 36: return "5.x: (8-bit, Unsigned Value)";
					case 37: return "5.x: (8-bit, Unsigned Value)";
					case 38: return "1.001: switch";
					case 39: return "1.001: switch";
					case 40: return "1.001: switch";
					case 41: return "1.001: switch";
					case 42: return "1.001: switch";
					case 43: return "1.001: switch";
					case 44: return "1.001: switch";
					case 45: return "1.001: switch";
					case 46: return "1.001: switch";
					case 47: return "1.001: switch";
					case 48: return "5.010: counter pulses (0..255)";
					case 49: return "5.010: counter pulses (0..255)";
					case 50: return "5.010: counter pulses (0..255)";
					case 51: return "5.010: counter pulses (0..255)";
					case 52: return "5.010: counter pulses (0..255)";
					case 53: return "5.010: counter pulses (0..255)";
					case 54: return "5.001: percentage (0..100%)";
					case 55: return "5.001: percentage (0..100%)";
					case 56: return "5.001: percentage (0..100%)";
					case 57: return "5.001: percentage (0..100%)";
					case 58: return "5.001: percentage (0..100%)";
					case 59: return "5.001: percentage (0..100%)";
					case 60: return "1.001: switch";
					case 61: return "1.001: switch";
					case 62: return "1.001: switch";
					case 63: return "1.001: switch";
					case 64: return "1.001: switch";
					case 65: return "1.001: switch";
					case 66: return "1.001: switch";
					case 67: return "1.001: switch";
					case 68: return "1.001: switch";
					case 69: return "1.001: switch";
					case 70: return "5.010: counter pulses (0..255)";
					case 71: return "5.010: counter pulses (0..255)";
					case 72: return "5.001: percentage (0..100%)";
					case 73: return "5.001: percentage (0..100%)";
					case 74: return "1.001: switch";
					case 75: return "1.001: switch";
					case 76: return "1.001: switch";
					case 77: return "1.001: switch";
					case 78: return "1.001: switch";
					case 79: return "1.001: switch";
					case 80: return "1.001: switch";
					case 81: return "1.001: switch";
					case 82: return "1.001: switch";
					case 83: return "1.001: switch";
					case 84: return "1.001: switch";
					case 85: return "1.001: switch";
					case 86: return "1.001: switch";
					case 87: return "1.001: switch";
					case 88: return "9.001: temperature (ºC)";
					case 89: return "9.001: temperature (ºC)";
					case 90: return "9.001: temperature (ºC)";
					case 91: return "9.001: temperature (ºC)";
					case 92: return "9.001: temperature (ºC)";
					case 93: return "9.001: temperature (ºC)";
					case 94: return "5.x: (8-bit, Unsigned Value)";
					case 95: return "5.x: (8-bit, Unsigned Value)";
					case 96: return "1.002: boolean";
					case 97: return "1.002: boolean";
					case 98: return "1.002: boolean";
					case 99: return "1.002: boolean";
					case 100: return "1.002: boolean";
					case 101: return "1.002: boolean";
					case 102: return "1.002: boolean";
					case 103: return "1.002: boolean";
					case 104: return "13.100: time lag (s)";
					case 105: return "1.005: alarm";
					case 106: return "8.x: (2-byte, Signed Value)";
					case 107: return "1.015: reset";
					case 108: return "5.x: (8-bit, Unsigned Value)";
					case 109: return "1.003: enable";
					case 110: return "1.003: enable";
					case 111: return "9.001: temperature (ºC)";
					case 112: return "9.001: temperature (ºC)";
					case 113: return "9.001: temperature (ºC)";
					case 114: return "9.001: temperature (ºC)";
					case 115: return "9.001: temperature (ºC)";
					case 116: return "9.001: temperature (ºC)";
					case 117: return "9.001: temperature (ºC)";
					case 118: return "9.001: temperature (ºC)";
					case 119: return "9.001: temperature (ºC)";
					case 120: return "9.001: temperature (ºC)";
					case 121: return "9.001: temperature (ºC)";
					case 122: return "9.001: temperature (ºC)";
					case 123: return "9.001: temperature (ºC)";
					case 124: return "9.001: temperature (ºC)";
					case 125: return "9.001: temperature (ºC)";
					case 126: return "9.001: temperature (ºC)";
					case 127: return "9.001: temperature (ºC)";
					case 128: return "9.001: temperature (ºC)";
					case 129: return "9.001: temperature (ºC)";
					case 130: return "9.001: temperature (ºC)";
					case 131: return "9.001: temperature (ºC)";
					// The order of case labels has no effect in a C# switch, so 133 listed before
					// 132 still maps each value to its own text.
					case 133: return "1.015: reset";
					case 132: return "1.005: alarm";

					default: return "";
				}
			}
		}

		#endregion

		#region PUBLIC_METHODS

		/// <summary>
		/// Collects the visible column indexes of both sides in grid numbering. Internal columns
		/// are added with offset 0. External columns are shifted by mInternal.columnsCount. For
		/// example, with 10 internal columns, external column 2 is reported as 12.
		/// </summary>
		public override List<int> GetListVisibleCols()
		{
			List<int> retList = new List<int>();

			int offset = 0;
			mInternal.GetVisibleColumns(retList, offset);

			offset += mInternal.columnsCount;
			mExternal.GetVisibleColumns(retList, offset);

			return retList;
		}

		/// <summary>
		/// Adds conversion column headers only when conversions are enabled. With
		/// ConversionsEnabled returning false in this class, the list comes back empty.
		/// </summary>
		public override List<DataGridViewColumn> GetSpecificColumnHeaders()
		{
			List<DataGridViewColumn> retList = new List<DataGridViewColumn>();

			if (ConversionsEnabled())
			{
				retList.AddRange(JalvirixConversion.GetColumnHeaders());
			}

			return retList;
		}

		/// <summary>
		/// Copies the internal KNX settings into the HVAC form. The cast throws
		/// InvalidCastException if _form is any other control type. autocheckNode is raised while
		/// the controls are filled and lowered afterwards, so the form can tell these assignments
		/// apart from user edits.
		/// </summary>
		public override void LoadInternalConfigOptions(Control _form)
		{
			Protocols.KNX.Internal.HVAC.frmInternalKNX_HVAC form = (Protocols.KNX.Internal.HVAC.frmInternalKNX_HVAC)_form;

			form.autocheckNode = true;

			form.tb_physicalAddress.Text = Protocols.KNX.JalvirixKnx.ConvertKNXPhysicalAddressToString(mInternal.physicalAddress);
			form.cb_useExtAddresses.Checked = mInternal.useExtendedAddresses;

			// The combo's items come from the added description, and the next line selects an item
			// by position. That selection only works while the enum value of OpmodeDpt is a valid
			// index into the items, or setting SelectedIndex throws.
			form.cb_opModeBaseDPT.Items.Add(Protocols.ME.JalvirixMe.GetDPTDescription(Protocols.KNX.Base_Dpt_Hvac.DPT_5X_LEG_ME));
			form.cb_opModeBaseDPT.SelectedIndex = (int)mInternal.operatingModeConfig.OpmodeDpt;
			form.cb_opModeDPT1001.Checked = mInternal.operatingModeConfig.Dpt1100Enabled;
			form.cb_opModeDPT5001.Checked = mInternal.operatingModeConfig.Dpt5001Enabled;
			form.cb_opModeSetback.Checked = mInternal.operatingModeConfig.EnableSetback;
			form.cb_opModeBitControl.Checked = mInternal.operatingModeConfig.BitControlEnabled;
			form.cb_opModeBitStatus.Checked = mInternal.operatingModeConfig.BitStatusEnabled;

			form.cb_tempSensorEnabled.Checked = mInternal.tempSensorConfig.Enabled;

			// The fan-speed and vane-position combos are selected by the numeric enum value in the
			// same way, so the enum values must match the item positions in the form.
			form.cb_fanSpeedDPT.SelectedIndex = (int)mInternal.fanSpeedConfig.DptValue;
			form.cb_fanSpeedAutoEnabled.Checked = mInternal.fanSpeedConfig.AutoEnabled;
			form.cb_fanSpeedBitControl.Checked = mInternal.fanSpeedConfig.BitControlEnabled;
			form.cb_fanSpeedBitStatus.Checked = mInternal.fanSpeedConfig.BitStatusEnabled;

			form.cb_vanePositionDPT.SelectedIndex = (int)mInternal.vanePositionConfig.DptValue;
			form.cb_vanePosAutoEnabled.Checked = mInternal.vanePositionConfig.AutoEnabled;
			form.cb_vanePositionBitControl.Checked = mInternal.vanePositionConfig.BitControlEnabled;
			form.cb_vanePositionBitStatus.Checked = mInternal.vanePositionConfig.BitStatusEnabled;

			form.autocheckNode = false;
		}

		/// <summary>
		/// Lets mExternal fill the ME form, and passes the comm object stored by the last
		/// InitializeExternalComms call.
		/// </summary>
		public override void LoadExternalConfigOptions(Control _form)
		{
			Protocols.ME.frmExternalMe form = (Protocols.ME.frmExternalMe)_form;

			mExternal.LoadFormOptions(form, _mComm);
		}

		/// <summary>
		/// Returns the next display value for a flag button cell. value must be a string or null,
		/// since the cast throws for other types. Only internal columns are handled, through
		/// mInternal.GetNextFlagValue. Any external column gets the two-space default.
		/// </summary>
		public override string GetButtonValue(object value, int columnIndex)
		{
			//Our value could come from a predefined list of flags or be directly an address
			//(which is the case Ga is enabled or checkbox is enabled)

			string retVal = "  ";
			string addrFlags = (String)value;

			if (columnIndex < mInternal.columnsCount)
			{
				retVal = mInternal.GetNextFlagValue(addrFlags, columnIndex);
			}
			return retVal;
		}

		/// <summary>
		/// Stores the comm object for later calls such as LoadExternalConfigOptions. It then
		/// connects the ME form to it and passes the license limits from mExternal.
		/// </summary>
		public override void InitializeExternalComms(SelroTor.V6CommObject commObject, Control _form)
		{
			Protocols.ME.frmExternalMe form = (Protocols.ME.frmExternalMe)_form;

			_mComm = commObject;
			form.InitializeComms(_mComm);
			form.InitializeLicense(mExternal.maxControllers, mExternal.maxGroups);
		}

		/// <summary>
		/// Asks the internal side whether the object at index can be written.
		/// </summary>
		public override bool CheckWriteEnabledInternal(int index)
		{
			return mInternal.GetWriteEnabled(index);
		}

		/// <summary>
		/// Asks the external side whether the object at index can be written.
		/// </summary>
		public override bool CheckWriteEnabledExternal(int index)
		{
			return mExternal.GetWriteEnabled(index);
		}

		/// <summary>
		/// Hides three controls of the shared signals tab and subscribes this project's AutoEnumKNX
		/// handler to the tab's KNX auto-enumeration event. The same control instance is returned.
		/// </summary>
		public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
		{
			control.cb_autoBacName.Visible = false;
			control.b_autoEnumBacInstance.Visible = false;
			control.b_enum.Visible = false;

			control.AutoEnumKNX += AutoEnumKNX;

			return control;
		}
		/// <summary>
		/// Handles a KNX auto-enumeration request. sender carries the start address, the increment
		/// and the level, and e.Args[0] holds the selected grid cells. When
		/// mInternal.AutoEnumGroupAddresses reports failure, the method returns without storing
		/// anything or flagging a save.
		/// </summary>
		public void AutoEnumKNX(object sender, MyEventArgs e)
		{
			Protocols.KNX.KnxAutoEnumStruct enumArgs = (Protocols.KNX.KnxAutoEnumStruct)sender;
			DataGridViewSelectedCellCollection selectedRows = (DataGridViewSelectedCellCollection)e.Args[0];

			// The internal column count is passed so the enumerator can work with grid column
			// positions.
			if (!mInternal.AutoEnumGroupAddresses(enumArgs.StartAddress, enumArgs.Increment, enumArgs.Level, selectedRows, mInternal.columnsCount))
				return;
			else
				foreach (DataGridViewCell viewCell in selectedRows)
					StoreUserAddress(Convert.ToInt32(viewCell.OwningRow.Cells[0].Value) - 1);

			// Reached only after a successful enumeration, so the project is marked as needing a
			// save only when addresses were assigned.
			UpdateNeedSave(sender, e);
		}

		/// <summary>
		/// Decides whether a column accepts one value for many selected rows. Internal columns ask
		/// mInternal with their own index. External columns ask mExternal with the index shifted
		/// back by the internal count. Any column past both ranges allows it. For example, with 10
		/// internal and 5 external columns, column 12 asks mExternal about column 2, and column 15
		/// returns true.
		/// </summary>
		public override bool ColumnAllowMultiChange(int columnIndex)
		{
			bool retVal = true;

			if (columnIndex < mInternal.columnsCount)
			{
				retVal = mInternal.CheckColumnMultiselect(columnIndex);
			}
			else if (columnIndex < (mInternal.columnsCount + mExternal.columnsCount))
			{
				retVal = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
			}

			return retVal;
		}

		/// <summary>
		/// Every object ID counts as enabled in this project.
		/// </summary>
		public override bool IsEnabledObject(int objectID)
		{
			return true;
		}

		/// <summary>
		/// Only the internal side validates cell values here; the external side is never consulted.
		/// </summary>
		public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
		{
			if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Rows are fixed for this project.
		/// </summary>
		public override bool IsFixedRows()
		{
			return true;
		}

		/// <summary>
		/// Flags are not fixed for this project, so they can be edited.
		/// </summary>
		public override bool IsFixedFlags()
		{
			return false;
		}

		/// <summary>
		/// Import is not offered for this project.
		/// </summary>
		public override bool ImportAvailable()
		{
			return false;
		}

        /// <summary>
        /// Conversions are turned off, which also leaves GetSpecificColumnHeaders empty.
        /// </summary>
        public override bool ConversionsEnabled()
        {
            return false;
        }

        /// <summary>
        /// Exposes mInternal as the internal protocol for shared code.
        /// </summary>
        public override Protocols.InternalProtocol GetInternalProtocol()
		{
			return mInternal;
		}
		/// <summary>
		/// Builds the tooltip for an external object. A MeObject is constructed from the stored
		/// entry at objIndex. An object with groupID -1 is treated as group type IC. Otherwise the
		/// type is read from the group it belongs to in its unit's group list. The text then comes
		/// from JalvirixMe.GetSignalAllowedValues for the signal index and that type.
		/// </summary>
		public override string GetExternalDiagnosticTooltip(int objIndex)
		{
			Protocols.ME.MeObject t_meObject = new Protocols.ME.MeObject(mExternal._meObjects[objIndex]);
			Protocols.ME.MEGroupType type;

			if (t_meObject.groupID != -1)
				type = mExternal._g50List[t_meObject.g50ID].groups[t_meObject.groupID].type;
			else
				type = Protocols.ME.MEGroupType.IC;
			return Protocols.ME.JalvirixMe.GetSignalAllowedValues(t_meObject.signalIndex, type);
		}
		/// <summary>
		/// Builds the tooltip for an internal object. The ME object list of the external side is
		/// used with the same objIndex, so both tooltips assume that internal and external rows
		/// share indexes. The text comes from this class's table and is looked up by
		/// signalSpecIndex rather than signalIndex.
		/// </summary>
		public override string GetInternalDiagnosticTooltip(int objIndex)
		{
			Protocols.ME.MeObject t_meObject = new Protocols.ME.MeObject(mExternal._meObjects[objIndex]);
			return GetAllowedValues(t_meObject.groupID, t_meObject.signalSpecIndex);
		}
		#endregion

		/// <summary>
		/// Returns readable allowed-value text for a signal. A groupId of -1 selects the general
		/// table; any other value selects the controller table. An index missing from the chosen
		/// table returns an empty string. The indexes line up with GetDPTString, and
		/// CreateKNXMEObject passes both the same group and signal index.
		/// </summary>
		private string GetAllowedValues(int groupId, int signalSpecIndex)
		{
			if (groupId == -1)
			{
				switch (signalSpecIndex)
				{
					// General Signals
					case 0: return "0-Ok, 1-Communication error";
					case 1: return "1-Reset the errors";
					case 2: return "0-Off, 1-On";
					case 3: return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
					case 4: return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Setback";
					case 5: return "0-Cool, 1-Dry, 2-Fan, 3-Heat, 4-Auto, 5-Setback";
					case 6: return "0-LC_Auto, 1-Heat Recovery, 2-Bypass";
					case 7: return "0-Hot Water, 1-Heating, 2-Heating_Eco, 3-Anti_Freeze, 4-Cooling";
					case 8: return "1-Speed 1, 2-Speed 2, 3-Speed 3, 4-Speed 4";
					case 9: return "1-Speed 1, 2-Speed 2, 3-Speed 3, 4-Speed 4";
					case 10: return "1-Set auto fan; 0-Stop auto fan";
					case 11: return "1-Horizontal, 2-Position-2, 3-Position-3, 4-Position-4, 5-Vertical";
					case 12: return "1-Set auto vane; 0-Stop auto vane";
					case 13: return "1-Set swing vane; 0-Stop swing vane";
					case 14: return "5..90 ºC";

					default: return "";
				}
			}
			else
			{
				switch (signalSpecIndex)
				{
					// Controller Signals
					case 0: return "0-Off, 1-On";
					case 1: return "0-Off, 1-On";
					case 2: return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
					case 3: return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
					case 4: return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Setback";
					case 5: return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Setback";
					case 6: return "0-Cool, 1-Dry, 2-Fan, 3-Heat, 4-Auto, 5-Setback";
					case 7: return "0-Cool, 1-Dry, 2-Fan, 3-Heat, 4-Auto, 5-Setback";
					case 8: return "0-Cool, 1-Heat";
					case 9: return "0-Cool, 1-Heat";
					case 10: return "0%-Off, 1%-100%-On+Heat";
					case 11: return "0%-Off, 1%-100%-On+Cool";
					case 12: return "1-Set auto mode";
					case 13: return "1-Auto mode active, 0-Auto mode not active";
					case 14: return "1-Set heat mode";
					case 15: return "1-Heat mode active, 0-Heat mode not active";
					case 16: return "1-Set cool mode";
					case 17: return "1-Cool mode active, 0-Cool mode not active";
					case 18: return "1-Set fan mode";
					case 19: return "1-Fan mode active, 0-Fan mode not active";
					case 20: return "1-Set dry mode";
					case 21: return "1-Dry mode active, 0-Dry mode not active";
					case 22: return "1-Auto heat mode active, 0-Auto heat mode not active";
					case 23: return "1-Auto cool mode active, 0-Auto cool mode not active";
					case 24: return "1-Set setback mode";
					case 25: return "1-Setback mode active, 0-Setback mode not active";
					case 26: return "1-Setbackheat mode active, 0-Setbackheat mode not active";
					case 27: return "1-Setbackcool mode active, 0-Setbackcool mode not active";
					case 28: return "0-LC_Auto, 1-Heat Recovery, 2-Bypass";
					case 29: return "0-LC_Auto, 1-Heat Recovery, 2-Bypass";
					case 30: return "1-Set LC_auto mode";
					case 31: return "1-LC_auto mode active, 0-LC_auto mode not active";
					case 32: return "1-Set heat recovery mode";
					case 33: return "1-Heat recovery mode active, 0-Heat recovery mode not active";
					case 34: return "1-Set bypass mode";
					case 35: return "1-Bypass mode active, 0-Bypass mode not active";
					case 36: return "0-Hot Water, 1-Heating, 2-Heating_Eco, 3-Anti_Freeze, 4-Cooling";
					case 37: return "0-Hot Water, 1-Heating, 2-Heating_Eco, 3-Anti_Freeze, 4-Cooling";
					case 38: return "1-Set hot water mode";
					case 39: return "1-Hot water mode active, 0-Hot water mode not active";
					case 40: return "1-Set heating mode";
					case 41: return "1-Heating mode active, 0-Heating mode not active";
					case 42: return "1-Set cooling mode";
					case 43: return "1-Cooling mode active, 0-Cooling mode not active";
					case 44: return "1-Set heating_eco mode";
					case 45: return "1-Heating_Eco mode active, 0-Heating_Eco mode not active";
					case 46: return "1-Set anti_freeze mode";
					case 47: return "1-Anti_Freeze mode active, 0-Anti_Freeze mode not active";
					case 48: return "1-Speed 1, 2-Speed 2, 3-Speed 3, 4-Speed 4";
					case 49: return "1-Speed 1, 2-Speed 2, 3-Speed 3, 4-Speed 4";
					case 50: return "1-Speed 1, 2-Speed 2, 3-Speed 3";
					case 51: return "1-Speed 1, 2-Speed 2, 3-Speed 3";
					case 52: return "1-Speed 1, 2-Speed 2";
					case 53: return "1-Speed 1, 2-Speed 2";
					case 54: return "Threshold (0..37%, 38..62%, 63..87%, 88..100%)";
					case 55: return "Threshold (25%, 50%, 75%, 100%)";
					case 56: return "Threshold (0..49%, 50..82%, 83..100%)";
					case 57: return "Threshold (33%, 67%, 100%)";
					case 58: return "Threshold (0..74%, 75..100%)";
					case 59: return "Threshold (50%, 100%)";
					case 60: return "1-Set fan speed 1";
					case 61: return "1-Speed 1 active, 0-Speed 1 not active";
					case 62: return "1-Set fan speed 2";
					case 63: return "1-Speed 2 active, 0-Speed 2 not active";
					case 64: return "1-Set fan speed 3";
					case 65: return "1-Speed 3 active, 0-Speed 3 not active";
					case 66: return "1-Set fan speed 4";
					case 67: return "1-Speed 4 active, 0-Speed 4 not active";
					case 68: return "0-Manual; 1-Auto";
					case 69: return "0-Manual; 1-Auto";
					case 70: return "1-Horizontal, 2-Position-2, 3-Position-3, 4-Position-4, 5-Vertical";
					case 71: return "1-Horizontal, 2-Position-2, 3-Position-3, 4-Position-4, 5-Vertical";
					case 72: return "Threshold (0..30%, 31..50%, 51..70%, 71..90%, 91..100%)";
					case 73: return "Threshold (20%, 40%, 60%, 80%, 100%)";
					case 74: return "1-Set auto vane, 0-Stop auto vane";
					case 75: return "1-Vane auto active, 0-Vane auto not active";
					case 76: return "1-Set horizontal vane";
					case 77: return "1-Vane horizontal active, 0-Vane horizontal not active";
					case 78: return "1-Set position-2 vane";
					case 79: return "1-Vane position-2 active, 0-Vane position-2 not active";
					case 80: return "1-Set position-3 vane";
					case 81: return "1-Vane position-3 active, 0-Vane position-3 not active";
					case 82: return "1-Set position-4 vane";
					case 83: return "1-Vane position-4 active, 0-Vane position-4 not active";
					case 84: return "1-Set vertical vane";
					case 85: return "1-Vane vertical active, 0-Vane vertical not active";
					case 86: return "1-Set swing vane; 0-Stop swing vane";
					case 87: return "1-Vane swing active, 0-Vane swing not active";
					case 88: return "Cool or dry:19..30 ºC; Heat or Auto:17..28 ºC";
					case 89: return "Cool or dry:19..30 ºC; Heat or Auto:17..28 ºC";
					case 90: return "5..90 ºC";
					case 91: return "5..90 ºC";
					case 92: return "0.0..99.9";
					case 93: return "0.0..99.9";
					case 94: return "0-Off, 1-Low, 2-High";
					case 95: return "0-Off, 1-Low, 2-High";
					case 96: return "0-Enabled, 1-Disabled";
					case 97: return "0-Enabled, 1-Disabled";
					case 98: return "0-Enabled, 1-Disabled";
					case 99: return "0-Enabled, 1-Disabled";
					case 100: return "0-Enabled, 1-Disabled";
					case 101: return "0-Enabled, 1-Disabled";
					case 102: return "0-Enabled, 1-Disabled";
					case 103: return "0-Enabled, 1-Disabled";
					case 104: return "0..65535";
					case 105: return "0-No error; 1-Group error";
					case 106: return "Number of the error code (XXXX)";
					case 107: return "1-Reset the error";
					case 108: return "0-IC, 1-KIC, 2-AIC, 3-LC, 4-FU, 5-BU, 6-WH, 7-CEh";
					case 109: return "1-Enable, 0-Disable";
					case 110: return "1-Enable, 0-Disable";
					case 111: return "4.5..90ºC";
					case 112: return "4.5..90ºC";
					case 113: return "4.5..90ºC";
					case 114: return "4.5..90ºC";
					case 115: return "4.5..90ºC";
					case 116: return "4.5..90ºC";
					case 117: return "4.5..90ºC";
					case 118: return "4.5..90ºC";
					case 119: return "4.5..90ºC";
					case 120: return "4.5..90ºC";
					case 121: return "4.5..90ºC";
					case 122: return "4.5..90ºC";
					case 123: return "4.5..90ºC";
					case 124: return "4.5..90ºC";
					case 125: return "4.5..90ºC";
					case 126: return "4.5..90ºC";
					case 127: return "4.5..90ºC";
					case 128: return "4.5..90ºC";
					case 129: return "4.5..90ºC";
					case 130: return "4.5..90ºC";
					case 131: return "0.0..99.9";
					case 133: return "1: Reset the filter";
					case 132: return "0-Ok, 1-Dirty";


					default: return "";
				}
			}
		}
	}
}
