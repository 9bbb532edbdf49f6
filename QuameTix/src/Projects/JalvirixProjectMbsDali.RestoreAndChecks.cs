/*
 * Rebuilds the DALI and MBS signal tables from the port definitions while keeping each signal's
 * user-set enable flag, and answers grid questions about table borders, row and cell checks, and
 * row visibility. RecreateSignals first snapshots the current MBS and DALI object lists. It then
 * resets the conversions and regenerates the regular, broadcast and optional binary-input signals
 * for every port. Last, it matches each old DALI object against the new list to carry isEnabled
 * across. The code treats mInternal.MbsObjects and mExternal._dlObjects as parallel lists, where
 * one configuration id indexes the matching entry in both. In the grid, the internal columns come
 * before the external ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuameTix.Enums;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.Internal;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectMbsDali : JalvirixProject
    {
        /// <summary>
        /// The order of steps matters here: the snapshots must be taken before regeneration, and
        /// the restore must run after every signal exists, or there is nothing to match against.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            InitializeConversions();

            // ToList takes the snapshots before the initializers below run, so the previous
            // entries are still available to RestoreUserConfig afterwards.
            var mbsObjOldList = mInternal.MbsObjects.ToList();
            var daliObjOldList = mExternal._dlObjects.ToList();

            // Each port gets its regular signals, using the port's own index value in the event
            // args.
            for (int i = 0; i < mExternal._portsCount; i++)
            {
                // Add all signals.
                InitializeSinglePort(mExternal._portsList[i], new MyEventArgs(mExternal._portsList[i].index, true));
            }

            // Broadcast signals are added in a second pass that starts only after every port has
            // its regular signals.
            for (int i = 0; i < mExternal._portsCount; i++)
            {
                // Add next broadcast signals.
                InitializeBroadcastSignals(mExternal._portsList[i]);
            }

            // Binary Inputs
            if (JalvirixOem.DALIBinaryInputsEnabled)
            {
                // Unlike the regular pass, this one passes the loop counter i, not the port's
                // index field, to MyEventArgs.
                for (int i = 0; i < mExternal._portsCount; i++)
                {
                    // Add all binary input signals.
                    InitializeBinaryInputs(mExternal._portsList[i].binaryInputs, new MyEventArgs(i));
                }
            }

            // Restore user config.
            RestoreUserConfig(mbsObjOldList, daliObjOldList);
        }

        /// <summary>
        /// For each old DALI object, finds the new object with the same ECG, group, binary-input,
        /// port, signal index and type, and copies the old MBS isEnabled onto the MBS object at
        /// that position. All other fields come from the regenerated entry.
        /// </summary>
        private void RestoreUserConfig(List<MbsObject> _userMBSObjects,
                                       List<DaliObject> _userDALIObjects)
        {
            // The loop runs over the old MBS count but uses i to read the old DALI list, so the
            // two snapshots must have the same length and order.
            for (int i = 0; i < _userMBSObjects.Count; i++)
            {
                // Search the old configure old device in the new object list.
                int index = mExternal._dlObjects.FindIndex(x => x.ecgIndex == _userDALIObjects[i].ecgIndex &&
                                                           x.groupIndex == _userDALIObjects[i].groupIndex &&
                                                           x.biIndex == _userDALIObjects[i].biIndex &&
                                                           x.portIndex == _userDALIObjects[i].portIndex &&
                                                           x.signalIndex == _userDALIObjects[i].signalIndex &&
                                                           x.type == _userDALIObjects[i].type);
                // A result of -1 means the signal no longer exists after regeneration, and its old
                // setting is dropped. For example, an old object with portIndex 3 finds no match
                // once the project has only ports 0 to 2.
                if (index != -1)
                {
                    // Store isEnble parameter in new demo config.
                    MbsObject newObj = new MbsObject(mInternal.MbsObjects[index]);
                    newObj.isEnabled = _userMBSObjects[i].isEnabled;

                    // Copy new object in MbsObjects.
                    mInternal.MbsObjects[index] = newObj;
                }
            }
        }

        /// <summary>
        /// Clears and refills the operation list with five conversions, ids 0 to 4: four arithmetic
        /// ranges and one scale from 0–100 to 0–254. It also empties the filters and remappings.
        /// </summary>
        private void InitializeConversions()
        {
            mOperations.Clear();
            mFilters.Clear();

            // Operation 1 [0..2].
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.ARITH, 0, 2, 0, 0));

            // Operation 2 [0..0.5].
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.ARITH, 0, 0.5f, 0, 0));

            // Operation 3 [0..0.25].
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.ARITH, 0, 0.25f, 0, 0));

            // Operation 4 [%].
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.SCALE, 0, 100, 0, 254));

            // Operation 5 [0..4].
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.ARITH, 0, 4, 0, 0));

            mRemappings.Clear();
        }

        /// <summary>
        /// Returns true when row cfgID starts a new ECG, group or binary-input block compared with
        /// row lastIndex. For example, if objects 3 and 4 have ecgIndex 2 and 3, then
        /// IncludeTableBorder(4, 3) returns true.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                // cfgID equal to Count is one past the last object, so no border is drawn there.
                // Any other out-of-range index throws, and the exception is logged and treated as
                // false.
                if (cfgID == mExternal._dlObjects.Count)
                    return false;

                if (mExternal._dlObjects[cfgID].ecgIndex != mExternal._dlObjects[lastIndex].ecgIndex ||
                   mExternal._dlObjects[cfgID].groupIndex != mExternal._dlObjects[lastIndex].groupIndex ||
                   mExternal._dlObjects[cfgID].biIndex != mExternal._dlObjects[lastIndex].biIndex)
                {
                    return true;
                }

                return false;

            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Row checking is passed to the internal side; the external version below does the same
        /// for the external side.
        /// </summary>
        public override System.Windows.Forms.DataGridViewRow CheckInternalRow(System.Windows.Forms.DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override System.Windows.Forms.DataGridViewRow CheckExternalRow(System.Windows.Forms.DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        /// <summary>
        /// Maps a grid column to the side that owns it. With 5 internal and 7 external columns,
        /// column 8 is checked as external column 3, and column 12 or higher is accepted as true
        /// with an empty message.
        /// </summary>
        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";

            RowValidation rowValidation;

            if (colIndex < mInternal.columnsCount)
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out rowValidation, null);
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out rowValidation, null);
            else
                return true;
        }

        /// <summary>
        /// Decides from the address mode and the signal spec index whether a signal counts as
        /// enabled. FIXED and CUSTOM accept 1, 4 to 30, 6400 to 6413 and 6800 to 6813. V4_COMP
        /// accepts only its nine listed indices, and every other mode returns false.
        /// </summary>
        private bool GetEnabledSignal(MBSAddressMode addressMode, int signalSpecIndex)
        {
            switch (addressMode)
            {
                case MBSAddressMode.FIXED:
                case MBSAddressMode.CUSTOM:
                    switch (signalSpecIndex)
                    {
                        case 1:
                            // Status
                            return true;
                        case 4:
                        // Presence
                        case 5:
                            return true;
                        case 6:
                            // Light level
                            return true;
                        case 7:
                        // Lamp
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                        case 14:
                        case 15:
                        case 16:
                        case 17:
                        case 18:
                        case 19:
                        case 20:
                        case 21:
                        case 22:
                        case 23:
                        case 24:
                        case 25:
                        case 26:
                        case 27:
                        case 28:
                        case 29:
                        case 30:
                        case 6400:
                        case 6401:
                        // Lamp (4)
                        case 6402:
                        case 6403:
                        case 6404:
                        case 6405:
                        case 6406:
                        case 6407:
                        case 6408:
                        case 6409:
                        case 6410:
                        case 6411:
                        case 6412:
                        case 6413:
                        case 6800:
                        case 6801:
                        // Lamp Current Chan Current (4)
                        case 6802:
                        case 6803:
                        case 6804:
                        case 6805:
                        case 6806:
                        case 6807:
                        case 6808:
                        case 6809:
                        case 6810:
                        case 6811:
                        case 6812:
                        case 6813:
                            return true;
                        default:
                            return false;
                    }
                // V4_COMP uses a separate, sparser set. For example, 6414 is true here, while
                // 6401, which FIXED accepts, is false.
                case MBSAddressMode.V4_COMP:
                    switch (signalSpecIndex)
                    {
                        case 1:
                        // Status
                        case 5:
                        // Presence
                        case 6:
                        // Lux
                        case 15:
                        // Leaking current
                        case 31:
                        // Voltage
                        case 6400:
                        // Phase Ballasts
                        case 6414:
                        // Current
                        case 6800:
                        // Phase Current
                        case 6814:
                            return true;
                        default:
                            return false;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// When HideDisabledRows is set, each row's visibility follows whether its DALI object's
        /// device is enabled. Otherwise every row is made visible again, which undoes any earlier
        /// hiding.
        /// </summary>
        internal override void ApplyRowVisualization(System.Windows.Forms.DataGridViewRow row, int objCfgId)
        {
            if (HideDisabledRows)
            {
                row.Visible = this.mExternal.IsEnabledDevice(mExternal._dlObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
