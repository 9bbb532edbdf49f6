using QuameTix.Protocols.BAC;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using System;
using System.Linq;
using System.Windows.Forms;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectBacnetDali : JalvirixProject
    {
        #region Events
        /******
 * EVENTS *
 ******/

        void ModifyPort(object sender, EventArgs e)
        {
            // Args[0] carries the position of the port in _portsList; the sender must be a
            // DaliPort and e must be MyEventArgs, otherwise the casts throw.
            var index = (int)((MyEventArgs)e).Args[0];

            var newPort = new DaliPort((DaliPort)sender);
            newPort.ecgList = ((DaliPort)sender).ecgList.ToList();
            newPort.groupList = ((DaliPort)sender).groupList.ToList();
            // The port is copied twice and given fresh lists, so the entry stored in the project
            // shares no list with the sender; later edits on the dialog's port do not reach the
            // project until the next change event.
            mExternal._portsList[index] = new DaliPort(newPort);

            // By default the project has been modified
            UpdateNeedSave("", e);
        }
        #endregion
        #region Signals

        private void CreateDeviceSignals(int portIndex, DaliEcg device, int enabledIndex)
        {
            // A negative enabledIndex means the device is not enabled, so no signals are created
            // and no configIDs are shifted.
            if (enabledIndex < 0)
                return;

            var id = CalculteIdToInsertECG(portIndex, device);

            //Calculte the increase of signals added
            var incSignals = GetSignalsToAddECG(portIndex, device);

            //Shift all configIDs down the number of signals added
            mInternal.IncrementIdxConfig(id - 1, incSignals);
            // Both sides are shifted by the same amount from the same point so that BACnet objects
            // and GE-2P signals keep matching configIDs. For example, inserting 3 signals at id 10
            // moves the signals from id 9 on up by 3, leaving a gap for the new ones.
            mExternal.IncrementIdxConfig(id - 1, incSignals);


            // This must run after the shift, or the new signals would share configIDs with the
            // existing ones.
            CreateSignalsWithParamsECG(portIndex, device, id);

            //Order the BAC objects for requests on BACnet
            //A client does not need a sorted list, but when it request the server, this one must send them in order
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();

            //Order the GE-2P signals
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
        }

        private void CreateBroadcastSignals(int portIndex)
        {

            var id = CalculteIdToInsertBroadcast(portIndex);

            //Calculte the increase of signals added
            var incSignals = GetSignalsToAddGroup();

            //Shift all configIDs down the number of signals added
            mInternal.IncrementIdxConfig(id - 1, incSignals);
            mExternal.IncrementIdxConfig(id - 1, incSignals);

            CreateSignalsWithParamsBroadcast(portIndex, id);
            //Order the BAC objects for requests on BACnet
            //A client does not need a sorted list, but when it request the server, this one must send them in order
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();

            //Order the GE-2P signals
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();
        }

        private void CreateGroupSignals(int portIndex, DaliGroup newGroup)
        {
            var id = CalculteIdToInsertGroup(portIndex, newGroup);

            //Calculte the increase of signals added
            var incSignals = GetSignalsToAddGroup();

            //Shift all configIDs down the number of signals added
            mInternal.IncrementIdxConfig(id - 1, incSignals);
            mExternal.IncrementIdxConfig(id - 1, incSignals);

            CreateSignalsWithParamsGroup(portIndex, newGroup, id);
            //Order the BAC objects for requests on BACnet
            //A client does not need a sorted list, but when it request the server, this one must send them in order
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();

            //Order the GE-2P signals
            mExternal._dlObjects = mExternal._dlObjects.OrderBy(x => x.configID).ToList();

            // The counts are refreshed here because the list sizes change with the new group.
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;
        }

        /// <summary>
        /// The same idxConfigOffset is passed for both config index arguments, so the object's
        /// index matches the GE-2P signal it mirrors.
        /// </summary>
        private void CreateDALIBacNetObject(int idxECG, int idxSignal, int idxPort, int idxConfigOffset, DaliSignalType signalType, BacnetType type, bool active, int units, int stateIndex, bool isVirtual = false, bool isGeneral = false, int conversionID = -1, bool conversionInverted = false)
        {
            //Create Bacnet object
            mInternal.CreateBacNetObject(GetBACNameFromIndex(idxECG, idxSignal, (DaliPortType)idxPort, signalType, mExternal._portsList[idxPort].failSignalMode),
                type, active, units, stateIndex, -1, -1, idxConfigOffset, idxConfigOffset, isVirtual, true, GetBACInstanceFromECG(idxPort, idxECG, idxSignal, signalType), -1, isGeneral, GetAllowedValues(idxSignal, mExternal._portsList[idxPort].failSignalMode), conversionID, conversionInverted);
        }
        #endregion
    }
}
