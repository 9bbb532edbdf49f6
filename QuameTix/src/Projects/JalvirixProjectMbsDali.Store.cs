using QuameTix.Protocols.DALI;
using QuameTix.Protocols.MB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectMbsDali : JalvirixProject
    {
        /// <summary>
        /// Method to create Broadcast signals in Port
        /// </summary>
        /// <param name="portIndex">Port indesx matching device broadcast</param>
        private void CreateBroadcastSignals(int portIndex)
        {
            // Calculte position signal to insert
            var idToInsert = CalculteIdToInsertBroadcast(portIndex);

            // Get number of signals to add
            var numSignals = GetSignalsToAddBroadcast();

            // Increment idx in numSignals from id insert
            mInternal.IncrementIdxConfig(idToInsert - 1, numSignals);
            // Both sides are shifted by the same count from the same point so that internal and
            // external signals keep matching configIDs after the insert.
            mExternal.IncrementIdxConfig(idToInsert - 1, numSignals);

            // Add broadbast signals
            CreateSignalsWithParamsBroadcast(portIndex, idToInsert);

            // Ordering signals by configID
            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Method to calculte positión to insert Broadcast signals
        /// </summary>
        /// <param name="portIndex">Port indesx matching device broadcast</param>
        /// <returns>Positión to insert</returns>
        private int CalculteIdToInsertBroadcast(int portIndex)
        {
            // The insert point follows the last external signal of this port or any lower port. If
            // ports 0 to 2 hold IDs up to 41, the broadcast block starts at 42.
            var lastDali = mExternal._dlObjects.Where(x => x.portIndex <= portIndex).ToList();

            // If no lower or equal port has signals yet, the block goes at the very start.
            if (lastDali.Count == 0)
            {
                return 0;
            }

            lastDali = lastDali.OrderByDescending(x => x.configID).ToList();

            return lastDali[0].configID + 1;
        }

        /// <summary>
        /// Method to get number signals to add Broadcast
        /// </summary>
        /// <returns>Number signals</returns>
        private int GetSignalsToAddBroadcast()
        {
            // A broadcast block always holds SIG_DALI_ARC_POWERLVL signals, whatever the port or
            // device data.
            return SIG_DALI_ARC_POWERLVL;
        }

        /// <summary>
        /// Method to delete Broadcast singals in a port
        /// </summary>
        /// <param name="portIndex">Port matching broadcast</param>
        private void DeleteBroadcastSignals(int portIndex)
        {
            // Deleting from the highest configID down means each deletion only touches IDs above
            // those still waiting to be deleted.
            foreach (var item in mExternal._dlObjects.Where(x => x.type == DaliSignalType.BDCAST && x.portIndex == portIndex).ToList().OrderByDescending(x => x.configID).ToList())
            {
                DeleteObject(item.configID);
            }
        }
        /// <summary>
        /// Handler to manager creation generic DALI binary inputs signals
        /// </summary>
        /// <param name="sender">Data to signals creation</param>
        /// <param name="e">Instance of MyEventArgs</param>
        private void InitializeBinaryInputs(object sender, EventArgs e)
        {
            // The list is copied so that later edits by the caller do not change the port's
            // inputs.
            List<DaliBinaryInput> bis = ((List<DaliBinaryInput>)sender).ToList();
            int portIndex;

            portIndex = (int)((MyEventArgs)e).Args[0];

            // The port is replaced by a copy carrying the new inputs, not changed in place.
            DaliPort port = new DaliPort(mExternal._portsList[portIndex]);

            port.binaryInputs = bis.ToList();

            /* Removing current inputs signals */
            foreach (var bi in mExternal._portsList[portIndex].binaryInputs.ToList())
            {
                DeleteBISignals(portIndex, bi);
            }

            mExternal._portsList[portIndex] = port;

            /* Adding new inputs signals */
            foreach (var bi in mExternal._portsList[portIndex].binaryInputs)
            {
                // Each creation counts its insert point from the signals already present, so
                // inputs are placed in list order.
                CreateBISignals(portIndex, bi);
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }

            UpdateNeedSave(String.Empty, e);
            UpdateSignalsGridView(String.Empty, e);
        }

        /// <summary>
        /// Handler to manage enabling / disabling DALI group signals
        /// </summary>
        /// <param name="sender">Data to signals creation</param>
        /// <param name="e">Instance of MyEventArgs</param>
        private void EnableGroup(object sender, EventArgs e)
        {
            var args = (MyEventArgs)e;
            int portIndex;
            int deviceIndex;
            bool interactive;

            // Args holds the port index, the group index and an interactive flag, in that order.
            portIndex = (int)args.Args[0];
            deviceIndex = (int)args.Args[1];
            interactive = (bool)args.Args[2];

            DaliGroup group = new DaliGroup((DaliGroup)sender);

            mExternal._portsList[portIndex].groupList[deviceIndex] = group;

            // Object counts are refreshed only on the create path here. The delete path leaves
            // that to DeleteGroupSignals.
            if (group.enabled)
            {
                CreateGroupSignals(portIndex, group);
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }
            else
            {
                DeleteGroupSignals(portIndex, group);
            }

            // When not interactive, as in batch rebuilds, the save flag and grid refresh are left
            // to the caller.
            if (interactive)
            {
                UpdateNeedSave(String.Empty, e);
                UpdateSignalsGridView(String.Empty, e);
            }
        }

        /// <summary>
        /// Handler to manage device type signal changing update (JalvirixBoxMbsDALI only)
        /// </summary>
        /// <param name="sender">Device data to modify</param>
        /// <param name="e">Instance of MyEventArgs with port and device index matching modification</param>
        private void ModifyDeviceUpdate(object sender, EventArgs e)
        {
            MyEventArgs args = (MyEventArgs)e;
            int portIndex;
            int selectedDevice;

            DaliEcg device = new DaliEcg((DaliEcg)sender);
            portIndex = (int)args.Args[0];
            selectedDevice = (int)args.Args[1];

            /* Modify data */
            if (mExternal._portsList[portIndex].ecgList[selectedDevice].type == device.type)
            {
                mExternal._portsList[portIndex].ecgList[selectedDevice] = device;
            }
            else
            {
                mExternal._portsList[portIndex].ecgList[selectedDevice] = device;

                // A disabled device gets no signals, so the method returns here without a grid
                // refresh or a save flag.
                if (!mExternal._portsList[portIndex].ecgList[selectedDevice].enabled)
                {
                    return;
                }

                // Every external signal of this device is removed, highest configID first, before
                // this device's signals are built again.
                foreach (var item in mExternal._dlObjects.Where(x => x.portIndex == portIndex && x.ecgIndex == selectedDevice).ToList().OrderByDescending(x => x.configID).ToList())
                {
                    DeleteObject(item.configID);
                }

                CreateDeviceSignals(portIndex, mExternal._portsList[portIndex].ecgList[selectedDevice], selectedDevice);
                mInternal.ObjectsCount = mInternal.MbsObjects.Count;
                mExternal.objectsCount = mExternal._dlObjects.Count;
            }

            UpdateSignalsGridView(String.Empty, e);
            UpdateNeedSave(String.Empty, e);
        }

        /// <summary>
        /// Handler to update fail signal mode value
        /// </summary>
        /// <param name="sender">Fail mode signal mode to update (JalvirixBoxMbsDALI only)</param>
        /// <param name="e">Instance of MyEventArgs with port index matching modification</param>
        private void UpdateFailSignalMode(object sender, EventArgs e)
        {
            DALIFailSignalMode mode = (DALIFailSignalMode)sender;
            int index = (int)((MyEventArgs)e).Args[0];

            mExternal._portsList[index].failSignalMode = mode;

            /* Save configuration */
            var mbsUserConfig = mInternal.MbsObjects.ToList();
            var daliUserConfig = mExternal._dlObjects.ToList();

            // Ports are rebuilt first, then broadcasts, then binary inputs. Each later block finds
            // its insert point from the signals already made.
            for (int portIndex = 0; portIndex < mExternal._portsCount; portIndex++)
            {
                MyEventArgs arg = new MyEventArgs(mExternal._portsList[portIndex].index, true);
                InitializeSinglePort(mExternal._portsList[portIndex], arg);
            }

            /* Add Broadcast signals */
            for (int portIndex = 0; portIndex < mExternal._portsCount; portIndex++)
            {
                InitializeBroadcastSignals(mExternal._portsList[portIndex]);
            }

            /* Add Binary Inputs signals */
            if (JalvirixOem.DALIBinaryInputsEnabled)
            {
                for (int i = 0; i < mExternal._portsCount; i++)
                {
                    // Each port's own current inputs are passed back in, so only their signals are
                    // regenerated.
                    InitializeBinaryInputs(mExternal._portsList[i].binaryInputs, new MyEventArgs(i));
                }
            }
            /* Restore configuration */
            RestoreUserConfig(mbsUserConfig, daliUserConfig);

            UpdateNeedSave(String.Empty, e);
        }

        /// <summary>
        /// Handler to manage signals creation (JalvirixBoxMbsDALI only)
        /// </summary>
        /// <param name="sender">Data to signals creation</param>
        /// <param name="e">Instance of MyEventArgs</param>
        private void ModifyDevice(object sender, EventArgs e)
        {
            var args = (MyEventArgs)e;
            DaliEcg device = new DaliEcg((DaliEcg)sender);
            int portIndex = (int)args.Args[0];
            int selectedDevice = (int)args.Args[1];

            // Only the stored device data changes here. No signals are added or removed.
            mExternal._portsList[portIndex].ecgList[selectedDevice] = device;

            UpdateNeedSave(String.Empty, e);
        }

        /// <summary>
        /// Handler to update port signals
        /// </summary>
        /// <param name="sender">Signal port to update</param>
        /// <param name="e">Instance of MyEventArgs with port index matching modification</param>
        private void ModifyPort(object sender, EventArgs e)
        {
            int portIndex;

            portIndex = (int)((MyEventArgs)e).Args[0];

            // The ECG and group lists are copied as well, so the stored port does not share those
            // lists with the sender.
            DaliPort port = new DaliPort((DaliPort)sender);
            port.ecgList = ((DaliPort)sender).ecgList.ToList();
            port.groupList = ((DaliPort)sender).groupList.ToList();

            mExternal._portsList[portIndex] = port;

            UpdateNeedSave(String.Empty, e);
        }

        /// <summary>
        /// Method to create signals devices (only one ecg to create)
        /// </summary>
        /// <param name="portIndex">Port matching device</param>
        /// <param name="device">Device data</param>
        /// <param name="enabledIndex">Index matching created device</param>
        private void CreateDeviceSignals(int portIndex, DaliEcg device, int enabledIndex)
        {
            // A negative index means there is no enabled device to create, so nothing is inserted.
            if (enabledIndex < 0)
            {
                return;
            }

            // Calculte position signal to insert
            var idToInsert = CalculteIdToInsertECG(portIndex, device);

            // Get number of signals to add
            var numSignals = GetSignalsToAddECG(portIndex, device);

            // Increment idx in numSignals from id insert
            mInternal.IncrementIdxConfig(idToInsert - 1, numSignals);
            mExternal.IncrementIdxConfig(idToInsert - 1, numSignals);

            // Add device signals
            CreateSignalsWithParamsECG(portIndex, device, idToInsert);

            // Ordering signals by configID
            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Method to create group signals
        /// </summary>
        /// <param name="portIndex">Port matching group</param>
        /// <param name="newGroup">Group data</param>
        private void CreateGroupSignals(int portIndex, DaliGroup newGroup)
        {
            // Calculte position signal to insert
            var idToInsert = CalculteIdToInsertGroup(portIndex, newGroup);

            // Get number of signals to add
            var numSignals = GetSignalsToAddGroup(newGroup);

            // Increment idx in numSignals from id insert
            mInternal.IncrementIdxConfig(idToInsert - 1, numSignals);
            mExternal.IncrementIdxConfig(idToInsert - 1, numSignals);

            // Add group signals
            CreateSignalsWithParamsGroup(portIndex, newGroup, idToInsert);

            // Ordering signals by configID
            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();

            // Counts are refreshed after sorting, so they match the lists as they now stand.
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;
        }

        /// <summary>
        /// Method to create binary input signals
        /// </summary>
        /// <param name="portIndex">Port matching dali bi</param>
        /// <param name="binaryInput">DALI binary input</param>
        private void CreateBISignals(int portIndex, DaliBinaryInput binaryInput)
        {
            /* Calculte position signal to insert */
            var idToInsert = CalculteIdToInsertBI(portIndex, binaryInput);
            /* Get number of signals to add */
            var numSignals = GetSignalsToAddBI(binaryInput);

            /* Increment idx in numSignals from id insert */
            mInternal.IncrementIdxConfig(idToInsert - 1, numSignals);
            mExternal.IncrementIdxConfig(idToInsert - 1, numSignals);

            /* Add binary_input signals */
            CreateSignalsWithParamsBI(portIndex, binaryInput, idToInsert);

            /* Ordering signals by configID */
            mInternal.MbsObjects = mInternal.MbsObjects.OrderBy(x => x.configID).ToList();
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
            
            // The counts are refreshed again here even though InitializeBinaryInputs does the same
            // after each call.
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;
        }
    }
}
