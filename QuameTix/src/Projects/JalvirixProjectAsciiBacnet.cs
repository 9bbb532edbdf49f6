/*
 * Pairs an ASCII protocol object with a BACnet protocol object and keeps their two signal lists
 * parallel, so that position i on each side describes the same signal. Grid rows hold the ASCII
 * columns first, then the BACnet columns, then two conversion cells. Each half is checked or saved
 * by its own protocol, and rules then tie the ASCII digital/analog and read/write settings to the
 * BACnet object type. Inserts, deletes, moves, imports and device discovery change both lists
 * together and renumber configIDs so they match list positions. Before a download, CheckProject
 * and the licence limits gate PreXBLActions, which builds sorted enabled tables, cross-links their
 * externalIDs and assigns conversion indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;

using MetroFramework;
using QuameTix.JalvirixUtils;
using QuameTix.Protocols;
using QuameTix.Protocols.ASCII.Internal;
using QuameTix.Protocols.BAC.External;
using QuameTix.Properties;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.ASCII;
using QuameTix.Projects;
using SelroTor;

namespace QuameTix.Projects
{
    /// <summary>
    /// The class keeps no signal list of its own. Every signal edit goes through the two protocol
    /// objects below, and each method that changes one side changes the other in the same way.
    /// </summary>
    public class JalvirixProjectAsciiBacnet : JalvirixProject
    {
        /// <summary>
        /// Holds the ASCII signal list (_asciiObjects), its enabled copy, the row and column logic
        /// for the internal half of the grid, and the serial/TCP settings that UpdateInfoInternal
        /// edits.
        /// </summary>
        private Protocols.ASCII.Internal.InternalAscii mInternal;
        /// <summary>
        /// Holds the BACnet signal list (_bacObjects), the device list, the enabled and virtual
        /// tables built in PreXBLActions, and the logic for the external half of the grid.
        /// </summary>
        private Protocols.BAC.External.ExternalBacNet mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private int licenseType;

        /// <summary>
        /// Set only by InitializeExternalComms and handed to the BACnet form by
        /// LoadExternalConfigOptions. It is null until InitializeExternalComms has run.
        /// </summary>
        private V6CommObject _mComm;

        /// <summary>
        /// The handlers below raise these events directly. UpdateThisSignalGridView gets a
        /// CellModificationModel as sender. The others get an empty string, the original sender or
        /// the changed control.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler AutoEnumASCIIColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;
        /// <summary>
        /// Fixed for this class; the value identifies the ASCII-to-BACnet pairing.
        /// </summary>
        public override CompId CompatibilityID
        {
            get
            {
                return CompId.IBOX_ASCII_BAC;
            }
        }

        /// <summary>
        /// Both protocol objects are built here, and their grid events are routed to this class's
        /// private handlers, which re-raise the public events above. initializeForm is passed to
        /// both so they create their forms only when asked.
        /// </summary>
        public JalvirixProjectAsciiBacnet(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            mInternal = new Protocols.ASCII.Internal.InternalAscii(false, initializeForm);
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumASCIIString += AutoEnumASCIIString;
            // Both protocols report single-cell changes through the same UpdateThisSignal handler,
            // so one grid refresh path serves both halves of a row.
            mExternal = new Protocols.BAC.External.ExternalBacNet(Internal_Protocol.MBS, initializeForm);
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mExternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;
            // Adds OEM code 0 to the list held by the base class.
            OemCodes.Add((int)0);
        }

        /// <summary>
        /// XML loading is delegated unchanged to the matching protocol, which fills its own
        /// settings and signal list.
        /// </summary>
        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }
        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        /// <summary>
        /// The ref node is passed on by value, so the caller's variable is not reassigned here; the
        /// element returned by the protocol is the result.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        /// <summary>
        /// Reads legacy settings from the ASCI-INT section of an INI file. Any exception makes the
        /// import return false, and fields set before the failing line keep their new values.
        /// </summary>
        public override bool ParseInternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName)
        {
            try
            {
                // Unlike RS_TCP and Port, which default to "0", Baudios has no numeric fallback.
                mInternal.baudRate = Convert.ToInt32(V4Utils.ExtractV4Value(true, iniFile.IniReadValue("ASCI-INT", "Baudios", "")));
                mInternal.media = Convert.ToInt32(V4Utils.ExtractV4Value(false, iniFile.IniReadValue("ASCI-INT", "RS_TCP", "0")));
                // Connection type, the write and read command characters and the keep-alive time
                // are fixed defaults rather than read from the file.
                mInternal.connectionType = 0;
                mInternal.tcpPort = Convert.ToInt32(V4Utils.ExtractV4Value(false, iniFile.IniReadValue("ASCI-INT", "Port", "0")));
                mInternal.writeCommand = "=";
                mInternal.readCommand = "?";
                mInternal.keepAlive = 30;

                // The name passed to ParseASCIIObjectsFromV4 is the first section name of the INI
                // file. An INI with no sections throws on the index, and the method returns false.
                externalName = iniFile.GetSectionNames()[0];
                mInternal.ParseASCIIObjectsFromV4(signalsFile, externalName);
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// conversions is always null on return, whether or not the import succeeds.
        /// </summary>
        public override bool ParseExternalProtocolFromV4(JalvirixIni iniFile, string signalsFile, string externalName, out List<ConversionV4> conversions)
        {
            conversions = null;
            try
            {
                mExternal.devName = iniFile.IniReadValue("BACNET", "DevName", "");
                // Device falls back to instance 246 when the key is missing.
                mExternal.devInstance = Convert.ToInt32(iniFile.IniReadValue("BACNET", "Device", "246"));
                // Any value other than "0" turns sequential comms on.
                mExternal.seqComms = iniFile.IniReadValue("BACNET", "SecuencialComms", "") != "0";

                // Maquinas is the device count. Keys for device i use the one-based prefix M(i+1),
                // so device 0 reads M1-Activada, M1-Nombre and so on. A count that is not numeric
                // throws, and the import returns false.
                int maxMachines = Convert.ToInt32(iniFile.IniReadValue("BACNET", "Maquinas", ""));

                for (int i = 0; i < maxMachines; i++)
                {
                    // Each device starts from the defaults of CreateDefaultDevice, and only the
                    // fields below are taken from the INI. Its Index is its loop position.
                    BACnetDevice device = JalvirixBACnet.CreateDefaultDevice(null);
                    device.Index = i;
                    // Contains("1") means any value that has a 1 in it enables the device, not
                    // only an exact "1".
                    device.Enabled = iniFile.IniReadValue("BACNET", "M" + (i + 1) + "-Activada", "").Contains("1");
                    device.Name = iniFile.IniReadValue("BACNET", "M" + (i + 1) + "-Nombre", "");
                    // Device and Port have empty defaults, so a machine without these keys throws
                    // here and stops the whole import.
                    device.RecipientInstance = Convert.ToInt32(iniFile.IniReadValue("BACNET", "M" + (i + 1) + "-Device", ""));
                    device.RecipientAddressIP = iniFile.IniReadValue("BACNET", "M" + (i + 1) + "-IP", "");
                    device.RecipientAddressPort = Convert.ToInt32(iniFile.IniReadValue("BACNET", "M" + (i + 1) + "-Port", ""));
                    device.ReadType = JalvirixBACnet.ParseReadTypeV4(iniFile.IniReadValue("BACNET", "M" + (i + 1) + "-Lectura", ""));

                    // SendWhoIs2DirectIp is a section-wide key read inside the loop, so it gives
                    // every imported device the same recipient type. When it is not "1", the
                    // default type stays.
                    if (iniFile.IniReadValue("BACNET", "SendWhoIs2DirectIp", "") == "1")
                    {
                        device.RecipientType = BacRecipientType.ADDRESS_IP;
                    }

                    // Devices are appended to the list that already exists, which is not cleared
                    // first.
                    mExternal._bacDevices.Add(device);
                }

                mExternal.ParseBACnetObjectsFromV4(signalsFile, externalName);
            }
            catch (Exception) { return false; }
            return true;
        }

        /// <summary>
        /// Both XBL builders pass their result and both out values straight through from the
        /// protocol.
        /// </summary>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        /// <summary>
        /// Builds the enabled tables written to the device: copies enabled signals of enabled
        /// devices, sorts ASCII entries by string, then cross-links each side's externalID to the
        /// other's final position.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            // messageError stays empty on success and is set only in the catch block.
            messageError = "";
            try
            {
                // All four enabled lists are rebuilt on every call, so nothing from an earlier run
                // or from CheckLicense carries over.
                mInternal._enabledAsciiObjects = new List<AsciiObject>();
                mExternal._enabledBacObjects = new List<BACNetClientObject>();
                mExternal._enabledVirtualBacObjects = new List<BACNetClientObject>();
                mExternal._enabledBacDevices = new List<BACnetDevice>();

                // The ASCII and BACnet lists are parallel: index i in _asciiObjects and
                // _bacObjects describes the same signal, so both lists must always be added to,
                // removed from and reordered together.
                for (int i = 0; i < mInternal._asciiObjects.Count; i++)
                {
                    // Real signal: each side's externalID first holds the position its partner
                    // will take in the other enabled list, before either Add runs.
                    if (mInternal._asciiObjects[i].isEnabled && !mInternal._asciiObjects[i].isVirtual
                        && mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
                    {
                        // Only new instances built from the source entries get their externalID
                        // changed and are added. For the first real signal both enabled lists are
                        // empty, so both IDs are 0. Signals that are disabled, or whose device is
                        // disabled, fall through both branches and are left out of every table.
                        AsciiObject obj = new AsciiObject(mInternal._asciiObjects[i]);
                        BACNetClientObject bacObj = new BACNetClientObject(mExternal._bacObjects[i]);
                        bacObj.externalID = (short)mInternal._enabledAsciiObjects.Count;
                        obj.externalID = (short)mExternal._enabledBacObjects.Count;
                        mExternal._enabledBacObjects.Add(bacObj);
                        mInternal._enabledAsciiObjects.Add(obj);
                    }
                    else if (mInternal._asciiObjects[i].isEnabled && mInternal._asciiObjects[i].isVirtual
                        && mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
                    {
                        AsciiObject obj = new AsciiObject(mInternal._asciiObjects[i]);
                        obj.externalID = (short)mExternal._enabledVirtualBacObjects.Count;
                        mInternal._enabledAsciiObjects.Add(obj);

                        BACNetClientObject bacObj = new BACNetClientObject(mExternal._bacObjects[i]);
                        bacObj.externalID = (short)mInternal._enabledAsciiObjects.Count - 1;
                        mExternal._enabledVirtualBacObjects.Add(bacObj);
                    }
                }

                //Sort by asciiString and then read back the external ID
                mInternal._enabledAsciiObjects = mInternal._enabledAsciiObjects.OrderBy(x => x.asciiString,
                    StringComparer.Ordinal).ToList();
                // After sorting, ASCII positions have changed, so each BACnet partner is rewritten
                // with the new ASCII index i.
                for (int i = 0; i < mInternal._enabledAsciiObjects.Count; i++)
                {
                    // Here externalID still holds the partner's position from the first loop. An
                    // ASCII entry that moved from position 0 to 3 during the sort makes its
                    // partner at extID record 3.
                    int extID = mInternal._enabledAsciiObjects[i].externalID;
                    if (extID != -1 && !mInternal._enabledAsciiObjects[i].isVirtual) //BACnet object
                    {
                        // The ASCII isVirtual flag decides which BACnet table extID points into,
                        // the same way as in the first loop.
                        BACNetClientObject bacObj = new BACNetClientObject(mExternal._enabledBacObjects[extID]);
                        bacObj.externalID = (short)i;
                        mExternal._enabledBacObjects[extID] = bacObj;
                    }
                    else if (extID != -1 && mInternal._enabledAsciiObjects[i].isVirtual) //Virtual BACnet object
                    {
                        BACNetClientObject bacObj = new BACNetClientObject(mExternal._enabledVirtualBacObjects[extID]);
                        bacObj.externalID = (short)i;
                        mExternal._enabledVirtualBacObjects[extID] = bacObj;

                        //Make sure that external index
                        AsciiObject obj = new AsciiObject(mInternal._enabledAsciiObjects[i]);
                        // Virtual ASCII entries end with externalID -1, so their only link is kept
                        // on the virtual BACnet side and in the device's ErrExternalID set below.
                        obj.externalID = -1;
                        mInternal._enabledAsciiObjects[i] = obj;
                    }
                }

                // Devices must be mounted before the BACnet sort and before virtual objects look
                // up _enabledBacDevices by devIndex below.
                mExternal.MountDevicesArray();
                //bacObjects read back
                mExternal.SortBACObjectsArray();
                // The BACnet sort moved entries again, so the ASCII side is re-pointed at each
                // BACnet object's new position.
                for (int i = 0; i < mExternal._enabledBacObjects.Count; i++)
                {
                    // Each BACnet externalID is now an ASCII index, set in the loop above. The
                    // ASCII entry at that index learns the BACnet position i. For example, a
                    // BACnet entry sorted to position 5 and pointing at ASCII 2 makes ASCII 2
                    // record 5.
                    int extID = mExternal._enabledBacObjects[i].externalID;
                    if (extID != -1)
                    {
                        AsciiObject obj = new AsciiObject(mInternal._enabledAsciiObjects[extID]);
                        obj.externalID = (short)i;
                        mInternal._enabledAsciiObjects[extID] = obj;
                    }
                }

                //Virtual Bacnet objects update inside device
                for (int i = 0; i < mExternal._enabledVirtualBacObjects.Count; i++)
                {
                    // devIndex is used directly as a position in _enabledBacDevices. An index out
                    // of range throws, and the method returns false with the pre-XBL error
                    // message.
                    int devIndex = mExternal._enabledVirtualBacObjects[i].devIndex;
                    BACnetDevice enabledBacDevice = new BACnetDevice(mExternal._enabledBacDevices[devIndex]);
                    // The device stores the ASCII index of its comm-error signal. If one device
                    // had several virtual signals, the last one in the list would win.
                    enabledBacDevice.ErrExternalID = mExternal._enabledVirtualBacObjects[i].externalID;
                    mExternal._enabledBacDevices[devIndex] = enabledBacDevice;
                }

                //Conversions
                CreateConversionsTable();
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported with one generic message, and the enabled
                // lists may be left partly built.
                JalvirixLog.WriteError(ex);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Assigns each enabled object a conversion table index; 255 means no conversion.
        /// CreateConversionList appends to activeConversions and returns the index it used.
        /// </summary>
        private void CreateConversionsTable()
        {
            // Both tables are reset on every build, so conversion indexes are counted again from
            // an empty table each time. activeMappings is reset here but not filled by this
            // method.
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLut>();
            // ASCII entries are handled before BACnet entries, which sets the order in which
            // CreateConversionList sees them.
            for (int i = 0; i < mInternal._enabledAsciiObjects.Count; i++)
            {
                int param1 = 255;
                if (mInternal._enabledAsciiObjects[i].filterIDs.Count > 0 || mInternal._enabledAsciiObjects[i].operationIDs.Count > 0)
                {
                    //Operation found. Add to conversion table
                    param1 = JalvirixConversion.CreateConversionList(mInternal._enabledAsciiObjects[i].filterIDs,
                        mInternal._enabledAsciiObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                AsciiObject obj = new AsciiObject(mInternal._enabledAsciiObjects[i]);
                // The cast to short keeps the 255 marker as 255, since it fits the short range.
                obj.conversionID = (short)param1;
                mInternal._enabledAsciiObjects[i] = obj;
            }

            // Only real BACnet objects get a conversion index here; entries in
            // _enabledVirtualBacObjects keep the conversionID they already had.
            for (int i = 0; i < mExternal._enabledBacObjects.Count; i++)
            {
                int param1 = 255;
                if (mExternal._enabledBacObjects[i].filterIDs.Count > 0 || mExternal._enabledBacObjects[i].operationIDs.Count > 0)
                {
                    //Operation found. Add to conversion table
                    param1 = JalvirixConversion.CreateConversionList(mExternal._enabledBacObjects[i].filterIDs,
                        mExternal._enabledBacObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                BACNetClientObject obj = new BACNetClientObject(mExternal._enabledBacObjects[i]);
                obj.conversionID = (short)param1;
                mExternal._enabledBacObjects[i] = obj;
            }
        }

        /// <summary>
        /// There is no post-download work for this pairing, so this always succeeds.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        public override bool UpdateProjectParametersFromXBL(List<XblElement> xblInfo)
        {
            try
            {
                // The BACnet parameters are taken from the fourth XBL element; fewer than four
                // elements throws and returns false.
                mExternal.UpdateBACNetParametersFromXBL((XblNode)xblInfo[3]);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Limits apply only while licenseType is 0. With licence 100, ASCII is capped at 100 and
        /// BACnet at 250. Unknown values set -1, which CheckLicense treats as unlimited.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // Text that is not numeric throws here, before any limit changes.
            int intLicense = Convert.ToInt32(appLicense);
            if (licenseType == 0)
            {
                switch (intLicense)
                {
                    // The 100 licence is the only one with different limits for the two sides: 100
                    // ASCII signals and 250 BACnet objects. Every other listed licence gives both
                    // sides the same limit.
                    case 100:
                        mInternal.maxObjects = 100;
                        mExternal.maxObjects = 250;
                        break;
                    case 250:
                        mInternal.maxObjects = 250;
                        mExternal.maxObjects = 250;
                        break;
                    case 600:
                        mInternal.maxObjects = 600;
                        mExternal.maxObjects = 600;
                        break;
                    case 1200:
                        mInternal.maxObjects = 1200;
                        mExternal.maxObjects = 1200;
                        break;
                    case 3000:
                        mInternal.maxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        break;
                    // Any unlisted value, for example 500, makes both sides unlimited.
                    default:
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Manual choices 1 to 3 override the device licence; any other index clears the limits and
        /// then reapplies the device licence when one is given.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // For example, manual choice 2 limits both sides to 500 signals, whatever the device
            // licence says.
            switch (selectedIndex)
            {
                case (1):
                    mInternal.maxObjects = 100;
                    mExternal.maxObjects = 100;
                    break;
                case (2):
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case (3):
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;
                default:
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    // With a null device licence both limits stay at -1, which means unlimited.
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts enabled signals whatever their device state, including virtual ones.
        /// </summary>
        public override int GetActiveSignals()
        {
            // Virtual comm-error signals are counted like any other enabled signal.
            int count = 0;
            foreach (var asciiObject in mInternal._asciiObjects)
            {
                if (asciiObject.isEnabled)
                {
                    count++;
                }
            }
            return count;
        }

        public override int GetMaxSignals()
        {
            // Only the ASCII limit is reported, even though the BACnet limit can differ: licence
            // 100 gives 100 and 250.
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Any value not in the licence list returns "-"; non-numeric text throws from
        /// Convert.ToInt32.
        /// </summary>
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
        /// The row holds the internal columns followed by the external ones. Each half is cloned
        /// into its own row so each protocol checks zero-based cells, and the results are copied
        /// back to the same offsets.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, ref bool isCorrect, int indexChanged)
        {
            // retDataRow is the caller's own row, so each half that passes its check is written
            // straight into it.
            DataGridViewRow retDataRow = oldDataRow;
            DataGridViewRow newDataRow = new DataGridViewRow();

            // Column 1 is read as a bool; Convert.ToBoolean throws if the cell holds non-boolean
            // text.
            bool isVirtual = Convert.ToBoolean(oldDataRow.Cells[1].Value);

            // ReadOnly is cleared on the source cell before cloning and again on the clone, so the
            // internal check starts from editable cells and decides the locks itself.
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                oldDataRow.Cells[i].ReadOnly = false;
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                newCell.Value = oldDataRow.Cells[i].Value;
                newDataRow.Cells.Add(newCell);
                newCell.ReadOnly = false;
            }
            // A failed internal check returns null without touching the external columns, so the
            // caller's row keeps its old values.
            newDataRow = mInternal.CheckThisRow(newDataRow, indexChanged, ref isCorrect);

            if (!isCorrect)
            {
                return null;
            }

            // Copying back at the same index works because the internal columns start at cell 0 in
            // both rows.
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                retDataRow.Cells[i].Value = newDataRow.Cells[i].Value;
                retDataRow.Cells[i].ReadOnly = newDataRow.Cells[i].ReadOnly;
            }

            newDataRow = new DataGridViewRow();
            // External columns follow the internal ones. For example, with 10 internal and 6
            // external columns, grid cells 10 to 15 become cells 0 to 5 of the temporary row.
            for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
            {
                oldDataRow.Cells[i].ReadOnly = false;
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                newCell.Value = oldDataRow.Cells[i].Value;
                newDataRow.Cells.Add(newCell);
                newCell.ReadOnly = false;
            }
            // indexChanged is shifted so the external check sees its own column numbering; a
            // change in an internal column gives a negative index.
            newDataRow = mExternal.CheckThisRow(newDataRow, indexChanged - mInternal.GetInternalCols().Count, ref isCorrect);

            // If the external check fails, the internal columns already written back to the
            // caller's row keep their new values.
            if (!isCorrect)
            {
                return null;
            }

            for (int i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
            {
                // The same offset is subtracted when copying back, so temporary cell 0 returns to
                // grid cell internalCount.
                retDataRow.Cells[i].Value = newDataRow.Cells[i - mInternal.GetInternalCols().Count].Value;
                retDataRow.Cells[i].ReadOnly = newDataRow.Cells[i - mInternal.GetInternalCols().Count].ReadOnly;
            }

            // Protocol-specific rules run last because they override Digital/Analog, Read/Write
            // and read-only flags set by the checks above.
            retDataRow = CheckThisRowSpecific(retDataRow, indexChanged);

            return retDataRow;
        }

        private void UpdateSignals(object sender, EventArgs e)
        {
            // The events are raised without a null check, so a subscriber must be attached before
            // any protocol raises them.
            UpdateSignalsGridView(string.Empty, e);
        }

        /// <summary>
        /// Both protocols report single-cell changes through this one handler.
        /// </summary>
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModificationModel; other senders throw
            // InvalidCastException.
            CellModificationModel modification = (CellModificationModel)sender;

            UpdateThisSignalGridView(modification, e);
        }

        /// <summary>
        /// The original sender is forwarded unchanged, so the main handler gets whatever the
        /// protocol raised.
        /// </summary>
        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        private void AutoEnumASCIIString(object sender, EventArgs e)
        {
            AutoEnumASCIIColMainHandler(sender, e);
        }

        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            // Rows are collected here and returned only if every row is built without an
            // exception.
            List<DataGridViewRow> retRows = new List<DataGridViewRow>();

            try
            {
                // Row i is built from object i on both sides, relying on the two lists being
                // parallel.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    DataGridViewRow dataRow = new DataGridViewRow();

                    // Internal cells are added first, then external cells, then the two conversion
                    // cells. That order is the column layout that CheckThisRow,
                    // CheckThisRowSpecific and UpdateObjectsFromRowInfo index into.
                    mInternal.PopulateRow(ref dataRow, i);
                    mExternal.PopulateRow(ref dataRow, i);
                    PopulateExtraParameters(ref dataRow, i);


                    Color foreColor;
                    // The text colour shows whether the signal's device is enabled, whatever the
                    // signal's own enabled flag.
                    if (!mExternal.IsEnabledDevice(mExternal._bacObjects[i]))
                    {
                        foreColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        foreColor = JalvirixColors.FORE_CELL_ENABLED;
                    }

                    foreach (DataGridViewCell cell in dataRow.Cells)
                    {
                        // Virtual rows get the virtual tint. Other rows are set to white only when
                        // cell 1 holds true; otherwise they keep the default back colour.
                        if (mInternal._asciiObjects[i].isVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(dataRow.Cells[1].Value))
                        {
                            cell.Style.BackColor = Color.White;
                        }
                        cell.Style.ForeColor = foreColor;
                    }

                    retRows.Add(dataRow);
                    
                    // With HideDisabledRows set, rows whose device is disabled are hidden;
                    // otherwise every row is shown.
                    ApplyRowVisualization(dataRow, i);

                    // rowIndex is the row's position in retRows, which matches i because every row
                    // is appended.
                    dataRow = CheckThisRowSpecific(dataRow, -1, retRows.Count - 1);
                }

            }
            catch (Exception ex)
            {
                // On any exception no rows are returned, and the message ends with the exception
                // text.
                errorMessage = Properties.Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }

            rows = retRows;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Derives ASCII settings from the BACnet type: binary types are digital, output types are
        /// write-only and lose spontaneous (COV) sending, input types are read-only, other types
        /// are read/write.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow newDataRow, int indexChanged, int rowIndex = -1)
        {
            // The BACnet type is read from the external type column, offset by the internal column
            // count. A null value in that cell throws.
            BacnetType bacClass = (BacnetType)JalvirixBACnet.ParseBacType(newDataRow.Cells[mInternal.columnsCount + mExternal.COL_TYPE].Value.ToString());
            //Digital/Analog config depends on BacClass
            if (JalvirixBACnet.TypeIsBinary(bacClass))
            {
                newDataRow.Cells[mInternal.COL_DIGITAL].Value = JalvirixAscii.ConvertADToString(AsciiAdMode.DIGITAL);
            }
            else
            {
                newDataRow.Cells[mInternal.COL_DIGITAL].Value = JalvirixAscii.ConvertADToString(AsciiAdMode.ANALOG);
            }
            //Read Write depends on BacClass
            if (JalvirixBACnet.TypeIsOutput(bacClass))
            {
                // An output type makes the ASCII side write-only, and an input type makes it
                // read-only. A type that is neither gets read/write.
                newDataRow.Cells[mInternal.COL_READWRITE].Value = JalvirixAscii.GetRWStringFromIndex(AsciiReadWrite.WRITE);
            }
            else if (JalvirixBACnet.TypeIsInput(bacClass))
            {
                newDataRow.Cells[mInternal.COL_READWRITE].Value = JalvirixAscii.GetRWStringFromIndex(AsciiReadWrite.READ);
            }
            else
            {
                newDataRow.Cells[mInternal.COL_READWRITE].Value = JalvirixAscii.GetRWStringFromIndex(AsciiReadWrite.READ_WRITE);

            }
            //OutputObjects don't support COV
            if (JalvirixBACnet.TypeIsOutput(bacClass))
            {
                // Output types have spontaneous sending switched off and locked. For other types
                // the cell is unlocked but keeps its value.
                newDataRow.Cells[mInternal.COL_SPONS].Value = false;
                newDataRow.Cells[mInternal.COL_SPONS].ReadOnly = true;
            }
            else
            {
                newDataRow.Cells[mInternal.COL_SPONS].ReadOnly = false;
            }

            //Virtual objects general columns are read only
            int objectsIndex = (Convert.ToInt32(newDataRow.Cells[0].Value) - 1);
            if (mInternal._asciiObjects[objectsIndex].isVirtual)
            {
                newDataRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
                newDataRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
                newDataRow.Cells[mInternal.COL_DIGITAL].ReadOnly = true;
                newDataRow.Cells[mInternal.COL_READWRITE].ReadOnly = true;

                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_DEVINDEX].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_INSTANCE].ReadOnly = true;
                newDataRow.Cells[mInternal.columnsCount + mExternal.COL_TYPE].ReadOnly = true;
                // The column right after all protocol columns is the conversion text cell added by
                // PopulateExtraParameters.
                newDataRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
            }
            else
            {
                // For real signals only Digital and Read/Write are locked, because both are
                // derived from the BACnet type above.
                newDataRow.Cells[mInternal.COL_DIGITAL].ReadOnly = true;
                newDataRow.Cells[mInternal.COL_READWRITE].ReadOnly = true;
            }

            // While automatic ASCII strings are on, the string column is locked on every row,
            // virtual or not.
            newDataRow.Cells[mInternal.COL_ASCIISTRING].ReadOnly = mInternal.autoASCIIString;

            return newDataRow;
        }

        /// <summary>
        /// Appends the conversion text cell and its button. The button's text is "Enabled" when
        /// either side has a filter or operation, otherwise "-".
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell b = new DataGridViewTextButtonCell();
            DataGridViewTextBoxCell tBox = new DataGridViewTextBoxCell();
            tBox.Value = "";
            // The handler runs when the button is pressed, not while the row is built.
            b = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The grid is found two parent levels above the clicked control, and its first
                    // selected cell is taken as the clicked one.
                    Control control = (Control)o;
                    DataGridViewCell cell = ((DataGridView)control.Parent.Parent).SelectedCells[0];
                    // The captured i is replaced with the index of the clicked row, since the
                    // handler outlives the row it was built for.
                    i = Convert.ToInt32(cell.OwningRow.Cells[0].Value) - 1;
                    // The text cell sits immediately left of the button column.
                    DataGridViewCell thisTextBoxCell = ((DataGridView)control.Parent.Parent).Rows[i].Cells[cell.ColumnIndex - 1];

                    // The current conversions of both sides are loaded into one dialog, which
                    // edits them together.
                    ConversionObject inObject = JalvirixConversion.GetConversionObject(mInternal._asciiObjects[i]);
                    ConversionObject outObject = JalvirixConversion.GetConversionObject(mExternal._bacObjects[i]);

                    using (var selectConversionForm = new frmSelectConversion(mFilters, mOperations, inObject,
                        outObject, Internal_Protocol.ASCII, External_Protocol.BACNET))
                    {
                        selectConversionForm.ShowDialog();

                        if (selectConversionForm.saveResults)
                        {
                            // Both sides are replaced from the dialog together, so the two lists
                            // keep matching conversion settings for the signal.
                            mInternal._asciiObjects[i] = JalvirixConversion.ReplaceConversions(mInternal._asciiObjects[i],
                                selectConversionForm.InternalObject);
                            mExternal._bacObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._bacObjects[i],
                                selectConversionForm.ExternalObject);

                            // The button text and the text cell are rebuilt from the dialog
                            // result, using the same rule as when the row was built below.
                            if (selectConversionForm.InternalObject.filterIDs.Count != 0 || selectConversionForm.InternalObject.operationIDs.Count != 0
                                || selectConversionForm.ExternalObject.filterIDs.Count != 0 || selectConversionForm.ExternalObject.operationIDs.Count != 0)
                            {
                                thisTextBoxCell.Value = JalvirixConversion.CreateStringFromConversions(
                                    selectConversionForm.InternalObject.filterIDs,
                                    selectConversionForm.InternalObject.operationIDs,
                                    selectConversionForm.ExternalObject.filterIDs,
                                    selectConversionForm.ExternalObject.operationIDs);
                                e.Text = "Enabled";
                            }
                            else
                            {
                                thisTextBoxCell.Value = "";
                                e.Text = "-";
                            }
                            // Only saved changes mark the project as needing save; cancelling the
                            // dialog leaves the objects as they were.
                            UpdateNeedSave(string.Empty, e);
                        }
                    }
                    // The click is marked handled whether the dialog was saved or cancelled.
                    e.Handled = true;
                }
            };

            // At build time both cells show the conversions already stored on the object.
            if (mInternal._asciiObjects[i].filterIDs.Count != 0 || mInternal._asciiObjects[i].operationIDs.Count != 0
                || mExternal._bacObjects[i].filterIDs.Count != 0 || mExternal._bacObjects[i].operationIDs.Count != 0)
            {
                tBox.Value = JalvirixConversion.CreateStringFromConversions(
                    mInternal._asciiObjects[i].filterIDs,
                    mInternal._asciiObjects[i].operationIDs,
                    mExternal._bacObjects[i].filterIDs,
                    mExternal._bacObjects[i].operationIDs);
                b.Value = "Enabled";
            }
            else
            {
                b.Value = "-";
            }
            // The text cell is added before the button, which the click handler relies on when it
            // reads the cell one column to the left.
            row.Cells.Add(tBox);
            row.Cells.Add(b);

            // Only the button is locked for virtual rows; the text cell keeps whatever was filled
            // above.
            if (mInternal._asciiObjects[i].isVirtual)
            {
                //Virtual objects don't have specific conversions
                b.ReadOnly = true;
            }
        }

        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow newDataRow = new DataGridViewRow();
            // Cell 0 is the one-based signal number; both halves are saved at the same object
            // index.
            int i = (Convert.ToInt32(oldDataRow.Cells[0].Value) - 1);

            // Only the protocol columns are copied. The conversion cells after them are not saved
            // here, because conversions are stored when the dialog is saved.
            for (int j = 0; j < mInternal.GetInternalCols().Count; j++)
            {
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                newCell.Value = oldDataRow.Cells[j].Value;
                newDataRow.Cells.Add(newCell);
            }
            mInternal.SaveThisRow(newDataRow, i);

            newDataRow = new DataGridViewRow();
            // The external half is rebuilt with zero-based cells, as each protocol expects.
            for (int j = mInternal.GetInternalCols().Count; j < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; j++)
            {
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                newCell.Value = oldDataRow.Cells[j].Value;
                newDataRow.Cells.Add(newCell);
            }
            mExternal.SaveThisRow(newDataRow, i);
        }

        /// <summary>
        /// With -1 or an empty list, the row is appended at the end and filled. Otherwise objects
        /// after indexRow shift up one configID, the new object takes indexRow's configID + 1, and
        /// an empty row is returned for the caller to rebuild.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow dataRow = new DataGridViewRow();
            // Both branches create one ASCII and one BACnet object with the same configID, so the
            // parallel lists grow together.
            if (indexRow == -1 || mInternal._asciiObjects.Count == 0)
            {

                // New strings are "D" plus a zero-padded number, e.g. configID 7 gives "D0007".
                mInternal.CreateASCIIObject(mInternal._asciiObjects.Count, mInternal._asciiObjects.Count, "Obj_" + mInternal._asciiObjects.Count,
                   false, "D" + mInternal._asciiObjects.Count.ToString().PadLeft(4, '0'),
                   AsciiReadWrite.READ, false, AsciiAdMode.ANALOG, false, false, false);
                // Both counters are increased by hand after each creation so they match the list
                // lengths.
                mInternal.objectsCount++;

                mExternal.CreateBACnetObject(mExternal._bacObjects.Count, mExternal._bacObjects.Count);
                mExternal.objectsCount++;

                dataRow = new DataGridViewRow();
                // Both counters were just incremented together, so either gives the new object's
                // index.
                mInternal.PopulateRow(ref dataRow, mExternal.objectsCount - 1);
                mExternal.PopulateRow(ref dataRow, mInternal.objectsCount - 1);
                PopulateExtraParameters(ref dataRow, mInternal.objectsCount - 1);
            }
            else
            {
                // IncrementIdxConfig runs before the new object exists, so the new configID is
                // free. Inserting after a row with configID 3 moves configIDs 4 and up to 5 and
                // up, and the new signal takes 4.
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                int newConfigID = mInternal._asciiObjects[indexRow].configID + 1;

                mInternal.CreateASCIIObject(newConfigID, newConfigID, "Obj_" + newConfigID,
                    false, "D" + newConfigID.ToString().PadLeft(4, '0'),
                   AsciiReadWrite.READ, false, AsciiAdMode.ANALOG, false, false, false);
                mInternal.objectsCount++;

                mExternal.CreateBACnetObject(newConfigID, newConfigID);
                mExternal.objectsCount++;

                //Sort objects, positioning the one just created in place
                mInternal._asciiObjects = mInternal._asciiObjects.OrderBy(x => x.configID).ToList();
                mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();

                // An empty row is returned for the inserted case, so the caller must rebuild the
                // grid to show it.
                dataRow = new DataGridViewRow();
            }

            return dataRow;
        }

        /// <summary>
        /// Does nothing when indexRow is -1. Otherwise it inserts count objects after indexRow. For
        /// example, if indexRow's configID is 4 and count is 3, configIDs 5 to 7 are created after
        /// the existing ones are shifted by 3.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if (indexRow != -1)
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);
                int firstConfigID = mInternal._asciiObjects[indexRow].configID + 1;
                // The new objects fill the configIDs that the shift left free, right after
                // indexRow.
                for (int i = firstConfigID; i < firstConfigID + count; i++)
                {
                    mInternal.CreateASCIIObject(i, i, "Obj_" + i,
                    false, "D" + i.ToString().PadLeft(4, '0'),
                   AsciiReadWrite.READ, false, AsciiAdMode.ANALOG, false, false, false);
                    mInternal.objectsCount++;

                    mExternal.CreateBACnetObject(i, i);
                    mExternal.objectsCount++;
                }

                //Sort objects, positioning the ones just created in place
                mInternal._asciiObjects = mInternal._asciiObjects.OrderBy(x => x.configID).ToList();
                mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();
            }
        }

        /// <summary>
        /// Removes the same index from both lists, then renumbers configID and externalID to match
        /// positions so that configID keeps equal to list index.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // index is a list position, and both sides lose the same signal.
            mInternal._asciiObjects.RemoveAt(index);
            mExternal._bacObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._asciiObjects.Count;
            mExternal.objectsCount = mExternal._bacObjects.Count;

            // Renumbering keeps configID equal to the list index. For example, deleting index 2 of
            // 5 turns configIDs 3 and 4 into 2 and 3.
            for (int i = 0; i < mInternal._asciiObjects.Count; i++)
            {
                AsciiObject obj = new AsciiObject(mInternal._asciiObjects[i]);
                obj.configID = (short)i;
                // externalID is set to the same index on both sides, matching the one-to-one
                // pairing of the lists.
                obj.externalID = (short)i;
                mInternal._asciiObjects[i] = obj;
            }

            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                BACNetClientObject obj = new BACNetClientObject(mExternal._bacObjects[i]);
                obj.configID = (short)i;
                obj.externalID = (short)i;
                mExternal._bacObjects[i] = obj;
            }
        }

        /// <summary>
        /// Fixed rows cannot be removed.
        /// </summary>
        public override bool IsRemovableRow(int index)
        {
            return !mInternal._asciiObjects[index].isFixed;
        }

        public override bool IsVirtualRow(int index)
        {
            return mInternal._asciiObjects[index].isVirtual;
        }

        /// <summary>
        /// Enabled rows get plain black here, while PopulateSignalsGridView uses FORE_CELL_ENABLED.
        /// </summary>
        public override Color GetRowForeColor(int objectIndex)
        {
            if (!mExternal.IsEnabledDevice(mExternal._bacObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            else
            {
                return Color.Black;
            }
        }

        public override int ModifyObjectsPosition(int index, SignalsMove move)
        {
            // The return value is always one, the number of positions moved.
            MoveRowByOne(index, move);
            return 1;
        }

        private void MoveRowByOne(int index, SignalsMove move)
        {
            // The same row is moved in the same direction on both sides, so the lists stay
            // parallel.
            mInternal.MoveRowByOne(index, move);
            mExternal.MoveRowByOne(index, move);
        }

        /// <summary>
        /// Checks run in order: no enabled signal, BACnet parameters, licence, then per-signal
        /// checks. The first failure decides the error. Per-signal checks use the sentinel "0" for
        /// success and -1 for no error row.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";
            // At least one enabled ASCII signal must exist before any other check runs.
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }
            // BACnet parameter checks get the DHCP flag, since the expected address settings
            // depend on it.
            if (!mExternal.CheckBACnetParams(isDHCP))
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking BACnet parameters";
                return false;
            }

            if (!CheckLicense())
            {
                error = ErrorCheckProject.LICENSE;
                // The message ends with the ASCII limit, even when the BACnet limit caused the
                // failure.
                errorMessage = Properties.Resources.error_maxObjects + mInternal.maxObjects;
                return false;
            }

            // Success is judged only by firstError, not by the message that is returned.
            errorMessage = CheckObjects(ref firstError);
            if (firstError == -1)
            {
                error = ErrorCheckProject.NO_ERROR;
                return true;
            }
            else
            {
                error = ErrorCheckProject.SIGNAL;
                return false;
            }
        }

        /// <summary>
        /// Drops filter and operation references whose index no longer exists after conversions
        /// were removed. The loop runs backwards so RemoveAt does not skip the next element.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            //Filters and operations
            for (int i = 0; i < mInternal._asciiObjects.Count; i++)
            {
                // Each object is rebuilt from a new instance and put back in its slot. For
                // example, with 3 filters any filter reference with ConversionIndex 3 or more is
                // dropped, and indexes 0 to 2 stay.
                AsciiObject objectToCheck = new AsciiObject(mInternal._asciiObjects[i]);
                for (int j = objectToCheck.filterIDs.Count; j > 0; j--)
                {
                    if (objectToCheck.filterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        objectToCheck.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = objectToCheck.operationIDs.Count; j > 0; j--)
                {
                    if (objectToCheck.operationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        objectToCheck.operationIDs.RemoveAt(j - 1);
                    }
                }
                mInternal._asciiObjects[i] = objectToCheck;
            }

            // The BACnet side is cleaned the same way against the same filter and operation lists.
            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                BACNetClientObject objectToCheck = new BACNetClientObject(mExternal._bacObjects[i]);
                for (int j = objectToCheck.filterIDs.Count; j > 0; j--)
                {
                    if (objectToCheck.filterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        objectToCheck.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = objectToCheck.operationIDs.Count; j > 0; j--)
                {
                    if (objectToCheck.operationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        objectToCheck.operationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._bacObjects[i] = objectToCheck;
            }
        }

        public override Form LoadInternalForm()
        {
            // GetInternalForm must return a frmInternalAscii, or the cast throws.
            var form = (frmInternalAscii)GetInternalForm();
           form.UpdateInfo += UpdateInfoInternal;
            // TopLevel false, AutoScroll and Dock Fill let the form be hosted as a child control
            // that fills its container.
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            return form;
        }

        public override Form LoadExternalForm()
        {
           var form = (frmExternalBacnet)GetExternalForm();
            form.UpdateInfo += UpdateInfoExternal;
            // The BACnet form reports device and object edits through these events, and the
            // handlers below apply each one to both signal lists.
            form.ModifyDevice += ModifyDevice;
            form.CreateDevice += CreateDevice;
            form.RemoveDevice += RemoveDevice;
            form.ModifyDeviceUpdate += ModifyDeviceUpdate;
            form.AddObjects += AddObjects;
            form.IntializeAllDevices += IntializeAllDevices;

            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;
            return form;
        }

        /// <summary>
        /// Only enabled signals on enabled devices are checked. asciiObjects and bacObjects are
        /// filtered by the same configIDs, so entry i of each belongs to the same signal.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            // configID is given to IsEnabledObject as a list index, which relies on configID
            // matching the position.
            List<AsciiObject> asciiObjects = mInternal._asciiObjects.Where(x => x.isEnabled
            && IsEnabledObject(x.configID)).ToList();

            // The BACnet filter reads the ASCII side's isEnabled through configID, so it selects
            // exactly the signals the ASCII filter selects, in the same order.
            List<BACNetClientObject> bacObjects = mExternal._bacObjects.Where(x => mInternal._asciiObjects[x.configID].isEnabled &&
                IsEnabledObject(x.configID)).ToList();

            foreach (var asciiObject in asciiObjects)
            {
                var asciiString = asciiObject.asciiString;
                // A duplicate reports its index within the filtered list, not the grid row.
                int asciiStringFirstError = asciiObjects.FindIndex(x => asciiString == x.asciiString && x.configID != asciiObject.configID);
                if (asciiStringFirstError != -1)
                {
                    firstError = asciiStringFirstError;
                    return "ASCII String repeated";
                }
            }

            // Each signal is checked on the ASCII side, then the BACnet side. The first message
            // other than "0" stops the loop.
            for (int i = 0; i < asciiObjects.Count; i++)
            {
                string tempError = mInternal.CheckProjectObjects(asciiObjects[i], ref firstError);
                if (tempError != "0")
                {
                    return tempError;
                }
                tempError = mExternal.CheckProjectObjects(bacObjects[i], ref firstError);
                if (tempError != "0")
                {
                    return tempError;
                }
            }
            return "0";
        }

        /// <summary>
        /// Uses the enabled lists as scratch space. They are left filled when the limit fails and
        /// cleared when it passes. A maximum of -1 skips the limit.
        /// </summary>
        private bool CheckLicense()
        {
            mInternal._enabledAsciiObjects = new List<AsciiObject>();
            mExternal._enabledBacObjects = new List<BACNetClientObject>();

            // Unlike PreXBLActions, this count ignores device state and virtual flags; every
            // enabled signal counts.
            for (int i = 0; i < mInternal._asciiObjects.Count; i++)
            {
                if (mInternal._asciiObjects[i].isEnabled)
                {
                    AsciiObject obj = new AsciiObject(mInternal._asciiObjects[i]);
                    obj.externalID = (short)mInternal._asciiObjects.Count;
                    mInternal._enabledAsciiObjects.Add(obj);
                    // Each enabled ASCII signal also adds its BACnet partner, so both counts are
                    // equal here.
                    mExternal._enabledBacObjects.Add(mExternal._bacObjects[i]);
                }
            }

            // Only an ASCII limit of -1 skips the check. For example, under licence 100, 120
            // enabled signals fail on the ASCII limit.
            if (mInternal.maxObjects != -1)
            {
                if (mInternal._enabledAsciiObjects.Count > mInternal.maxObjects
                    || mExternal._enabledBacObjects.Count > mExternal.maxObjects)
                {
                    return false;
                }
            }

            mInternal._enabledAsciiObjects.Clear();
            mExternal._enabledBacObjects.Clear();
            return true;
        }

        /// <summary>
        /// Strips up to two trailing line-end characters, e.g. "\r\n". Lines starting with "0"
        /// belong to the ASCII side and all others to BACnet. On error, id and value become -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            try
            {
                // Two separate checks remove a CR/LF pair in either order, but never more than two
                // characters.
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                if (line.EndsWith("\n") || line.EndsWith("\r"))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                // The first character picks the protocol: "0" means ASCII, and any other first
                // character goes to BACnet.
                if (line.StartsWith("0"))
                {
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id);
                }
                else
                {
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id, ref optParam);
                }
            }
            catch (Exception ex)
            {
                // Any parse failure is logged, and the -1 values tell the caller that the line was
                // rejected.
                JalvirixLog.WriteError(ex);
                id = -1;
                value = -1;
            }
        }

        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int objectId, string priority = "16")
        {
            string line;
            try
            {
                // Column 1 selects the ASCII side; any other column goes to BACnet.
                if (columnIndex == 1)
                {
                    line = mInternal.CreateInternalUpdateValueLine(value, objectId);
                }
                else
                {
                    line = mExternal.CreateExternalUpdateValueLine(value, objectId, priority);
                }
                return line;
            }
            catch (Exception ex)
            {
                // Errors are logged and give an empty line instead of throwing to the caller.
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message, 0);
                return "";
            }
        }

        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {
                //Internal Ascii code 0
                //External Bacnet code 1
                string msg;
                // As in CreateUpdateValueLine, column 1 selects ASCII and every other column
                // selects BACnet.
                if (columnIndex == 1)
                {
                    msg = mInternal.CreateInternalAskValueLine(objConfigID);
                }
                else
                {
                    msg = mExternal.CreateExternalAskValueLine(objConfigID);
                }
                return msg;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return "";
            }
        }

        /// <summary>
        /// Returns the ASCII line first and the BACnet line second; on error both are empty.
        /// </summary>
        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                // If either call throws, the empty pair is returned, even if the other line was
                // built.
                string[] ret = new[] { mInternal.CreateInternalAskValueLine(objConfigID),
                mExternal.CreateExternalAskValueLine(objConfigID)};

                return ret;
            }
            catch(Exception ex)
            {
                string [] ret = new[] { "", ""};
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message, 0);
                return ret;
            }
        }

        /// <summary>
        /// Imports spreadsheet rows. It snapshots both lists first so any failure restores them.
        /// Without addSignals, only virtual signals are kept and renumbered from 0 before the rows
        /// are appended.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal._asciiObjectsForRestore = new List<AsciiObject>();
            // The snapshots are taken before any change, and the catch block restores from them.
            mInternal._asciiObjectsForRestore = mInternal._asciiObjects.Select(x => new AsciiObject(x)).ToList();
            mExternal._bacObjectsForRestore = new List<BACNetClientObject>();
            mExternal._bacObjectsForRestore = mExternal._bacObjects.Select(x => new BACNetClientObject(x)).ToList();

            int errorRow = -1;
            try
            {
                if (addSignals)
                {
                    // In append mode each spreadsheet row is added after the existing signals.
                    int rowNumber = 0;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        rowNumber = i;
                        errorRow = rowNumber;
                        ManageRowFromDataGridView(dgv_excel.Rows[i]);
                    }
                }
                else
                {
                    // Replace mode drops every non-virtual signal. Each side filters on its own
                    // isVirtual flag.
                    mInternal._asciiObjects = mInternal._asciiObjects.Where(x => x.isVirtual).ToList();
                    mExternal._bacObjects = mExternal._bacObjects.Where(x => x.isVirtual).ToList();

                    int configId = 0;
                    // ForEach changes the kept objects in place, and configIDs restart at 0 so
                    // they match list positions again.
                    mInternal._asciiObjects.ForEach(x =>
                    {
                        x.configID = configId++;
                        x.externalID = (short)x.configID;
                    });
                    configId = 0;
                    mExternal._bacObjects.ForEach(x =>
                    {
                        x.configID = (short)configId++;
                        x.externalID = x.configID;
                    });
                    mInternal.objectsCount = mInternal._asciiObjects.Count;
                    mExternal.objectsCount = mExternal._bacObjects.Count;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // This error row is one-based, while the append branch reports a
                        // zero-based row.
                        int rowNumber = i + 1;
                        errorRow = rowNumber;
                        ManageRowFromDataGridView(dgv_excel.Rows[i]);
                        
                    }
                }

                mInternal.objectsCount = mInternal._asciiObjects.Count;
                mExternal.objectsCount = mExternal._bacObjects.Count;
                // The grid is rebuilt once, after every row has been applied.
                UpdateSignalsGridView(string.Empty, new EventArgs());
                //Parameters ok!
                mInternal._asciiObjectsForRestore.Clear();
                mExternal._bacObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // errorRow stays -1 only if the failure came before the first row, so the message
                // then carries no row number.
                if (errorRow == -1)
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Properties.Resources.message_unableUpdateIndex + errorRow.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // Restoring replaces both lists with the snapshots and resets the counters,
                // undoing any rows already added.
                mInternal._asciiObjects = ((IEnumerable<AsciiObject>)mInternal._asciiObjectsForRestore).ToList();
                mExternal._bacObjects = ((IEnumerable<BACNetClientObject>)mExternal._bacObjectsForRestore).ToList();
                mInternal.objectsCount = mInternal._asciiObjects.Count;
                mExternal.objectsCount = mExternal._bacObjects.Count;
                mInternal._asciiObjectsForRestore.Clear();
                mExternal._bacObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// An instance cell of "-" marks a virtual row. Such a row does not add objects; it updates
        /// the existing comm-error signal of the same device. Other rows append to both lists.
        /// </summary>
        private void ManageRowFromDataGridView(DataGridViewRow dataGridViewRow)
        {
            bool isVirtual = false;
            int foundIndex = -1;
            // The instance cell must not be null, or ToString throws and the whole import rolls
            // back.
            if (dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INSTANCE].Value.ToString() == "-")
            {
                isVirtual = true;
            }

            BACNetClientObject bacnetObject = mExternal.ExtractObjectInfoFromRow(dataGridViewRow,
               mInternal.columnsCount, mExternal.objectsCount, isVirtual);
            if (isVirtual)
            {
                // Matches the first BACnet object with the same devIndex, which may not be the
                // virtual one if a real object of that device comes earlier.
                foundIndex = mExternal._bacObjects.FindIndex(x => x.devIndex == bacnetObject.devIndex);
            }
            else
            {
                // A real BACnet object is appended before its ASCII partner is extracted, so the
                // BACnet count already includes it at that point.
                mExternal._bacObjects.Add(bacnetObject);
                mExternal.objectsCount++;
            }

            AsciiObject asciiObject = mInternal.ExtractObjectInfoFromRow(dataGridViewRow,
                0, mInternal.objectsCount, isVirtual);

            // A virtual row copies only the enable flag, description, spontaneous flag and ASCII
            // string into the existing signal. If no object of that device exists, the row is
            // ignored.
            if (isVirtual && foundIndex > -1)
            {
                mInternal._asciiObjects[foundIndex].isEnabled = asciiObject.isEnabled;
                mInternal._asciiObjects[foundIndex].description = asciiObject.description;
                mInternal._asciiObjects[foundIndex].sponsEnabled = asciiObject.sponsEnabled;
                mInternal._asciiObjects[foundIndex].asciiString = asciiObject.asciiString;
            }
            else if (!isVirtual)
            {
                // Real rows append one ASCII object to match the BACnet object added above, so
                // both lists grow by one.
                mInternal._asciiObjects.Add(asciiObject);
                mInternal.objectsCount++;
            }
        }

        /// <summary>
        /// Validates internal columns first. External and conversion results replace the outcome
        /// only when more severe, which relies on RowValidation values increasing with severity.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation retVal = RowValidation.OK;
            DataGridViewRow newDataRow = new DataGridViewRow();
            for (int i = 0; i < mInternal.columnsCount; i++)
            {
                DataGridViewCell newCell = (DataGridViewCell)row.Cells[i].Clone();
                newCell.Value = row.Cells[i].Value;
                newDataRow.Cells.Add(newCell);
                newCell.ReadOnly = false;
            }
            retVal = mInternal.CheckThisExcelRow(newDataRow, out errorMessage);

            // An ERROR from the internal columns is returned at once, and the external columns are
            // not checked.
            if (retVal != RowValidation.ERROR)
            {
                //Checks external protocol params
                newDataRow = new DataGridViewRow();

                for (int i = mInternal.columnsCount; i < mExternal.columnsCount + mInternal.columnsCount; i++)
                {
                    DataGridViewCell newCell = (DataGridViewCell)row.Cells[i].Clone();
                    newCell.Value = row.Cells[i].Value;
                    newDataRow.Cells.Add(newCell);
                    newCell.ReadOnly = false;
                }

                RowValidation tempVal = mExternal.CheckThisExcelRow(newDataRow, out string tempErrorMessage);
                if (tempVal > retVal)
                {
                    errorMessage = tempErrorMessage;
                    return tempVal;
                }

                // The conversion check gets the whole row, not a slice of it.
                RowValidation conversionVal = CheckConversionRowIntegrity(row);
                if (conversionVal > tempVal)
                {
                    return conversionVal;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Copies each changed control into the ASCII settings, keyed by control name. Save is
        /// flagged only when the value actually differs, except the data-type preset, which always
        /// flags.
        /// </summary>
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            //Simulates e.Control.Name on switch (C# doesn't allow it)
            Control control = (Control)sender;
            bool updateNeed = false;

            // Each case casts sender to the control type that its name implies. A control with
            // that name but a different type throws InvalidCastException.
            switch (control.Name)
            {
                case ("rb_updateCOV"):
                    RadioButton rb_updateCOV = (RadioButton)sender;
                    if (mInternal.detectCOV != rb_updateCOV.Checked)
                    {
                        updateNeed = true;
                    }
                    mInternal.detectCOV = rb_updateCOV.Checked;
                    break;
                case ("cb_ansRequired"):
                    CheckBox cb_ansRequired = (CheckBox)sender;
                    if (mInternal.answerRequired != cb_ansRequired.Checked)
                    {
                        updateNeed = true;
                    }
                    mInternal.answerRequired = cb_ansRequired.Checked;
                    break;
                case ("cb_useCustomStrings"):
                    CheckBox cb_useCustomStrings = (CheckBox)sender;
                    if (mInternal.customStrings != cb_useCustomStrings.Checked)
                    {
                        updateNeed = true;
                    }
                    mInternal.customStrings = cb_useCustomStrings.Checked;
                    break;
                case ("tb_readCmd"):
                    if (mInternal.readCommand != control.Text)
                    {
                        updateNeed = true;
                    }
                    mInternal.readCommand = control.Text;
                    break;
                case ("tb_writeCmd"):
                    if (mInternal.writeCommand != control.Text)
                    {
                        updateNeed = true;
                    }
                    mInternal.writeCommand = control.Text;
                    break;
                case ("cb_media"):
                    ComboBox cb_media = (ComboBox)sender;
                    if (mInternal.media != (short)cb_media.SelectedIndex)
                    {
                        updateNeed = true;
                    }
                    mInternal.media = (short)cb_media.SelectedIndex;
                    break;
                case ("cb_conType"):
                    ComboBox cb_conType = (ComboBox)sender;
                    if (mInternal.connectionType != (short)cb_conType.SelectedIndex)
                    {
                        updateNeed = true;
                    }
                    mInternal.connectionType = (short)cb_conType.SelectedIndex;
                    break;
                case ("cb_baudrate"):
                    ComboBox cb_boudrate = (ComboBox)sender;
                    // Baud rate, data bits and stop bits are parsed from the combo text, so text
                    // that is not numeric throws out of the handler.
                    if (mInternal.baudRate != Convert.ToInt32(cb_boudrate.Text))
                    {
                        updateNeed = true;
                    }
                    mInternal.baudRate = Convert.ToInt32(cb_boudrate.Text);
                    break;
                case ("cb_dataBits"):
                    ComboBox cb_dataBits = (ComboBox)sender;
                    if (mInternal.dataBits != Convert.ToInt32(cb_dataBits.Text))
                    {
                        updateNeed = true;
                    }
                    mInternal.dataBits = Convert.ToInt32(cb_dataBits.Text);
                    break;
                case ("cb_parity"):
                    ComboBox cb_parity = (ComboBox)sender;
                    if (mInternal.parity != cb_parity.SelectedIndex)
                    {
                        updateNeed = true;
                    }
                    mInternal.parity = cb_parity.SelectedIndex;
                    break;
                case ("cb_stopBits"):
                    ComboBox cb_stopBits = (ComboBox)sender;
                    if (mInternal.stopBits != Convert.ToInt32(cb_stopBits.Text))
                    {
                        updateNeed = true;
                    }
                    mInternal.stopBits = Convert.ToInt32(cb_stopBits.Text);
                    break;
                case ("cb_dataType"):
                    ComboBox cb_dataType = (ComboBox)sender;
                    int oldDataBits = mInternal.dataBits, oldStopBits = mInternal.stopBits, oldParity = mInternal.parity;
                    // Data-type presets: 0 sets 8 data bits, 1 stop bit and parity 0; 1 sets
                    // parity 2; 2 sets parity 1; 3 sets 2 stop bits with parity 0.
                    if (cb_dataType.SelectedIndex == 0)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 0;
                    }
                    else if (cb_dataType.SelectedIndex == 1)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 2;
                    }
                    else if (cb_dataType.SelectedIndex == 2)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 1;
                        mInternal.parity = 1;
                    }
                    else if (cb_dataType.SelectedIndex == 3)
                    {
                        mInternal.dataBits = 8;
                        mInternal.stopBits = 2;
                        mInternal.parity = 0;
                    }
                    // Save is flagged only if the preset changed one of the three values. Any
                    // index above 3 changes nothing.
                    if (mInternal.dataBits != oldDataBits || mInternal.stopBits != oldStopBits || mInternal.parity != oldParity)
                    {
                        updateNeed = true;
                    }
                    break;
                case ("nb_tcpPort"):
                    NumericUpDown nb_tcpPort = (NumericUpDown)sender;
                    // NumericUpDown.Value is a decimal and is compared as one, then cast to int
                    // when stored, which drops any fraction.
                    if (mInternal.tcpPort != nb_tcpPort.Value)
                    {
                        updateNeed = true;
                    }
                    mInternal.tcpPort = (int)nb_tcpPort.Value;
                    break;
                case ("nb_keepAlive"):
                    NumericUpDown nb_keepAlive = (NumericUpDown)sender;
                    if (mInternal.keepAlive != nb_keepAlive.Value)
                    {
                        updateNeed = true;
                    }
                    mInternal.keepAlive = (int)nb_keepAlive.Value;
                    break;
            }
            if (updateNeed)
            {
                UpdateNeedSave(sender, e);
            }
        }

        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            bool updateNeed = false;
            bool refreshSignalsGrid = false;
            // The BACnet protocol decides, through the ref flags, whether to mark the project for
            // saving and whether the grid needs a rebuild.
            mExternal.UpdateInfoExternal(sender, e, ref updateNeed, ref refreshSignalsGrid);

            if (updateNeed)
            {
                UpdateNeedSave(sender, e);
            }
            if (refreshSignalsGrid)
            {
                UpdateSignalsGridView(string.Empty, e);
            }
        }

        private void CreateDevice(object sender, EventArgs e)
        {

            // The device is copied so later edits in the form do not change the stored device.
            BACnetDevice newDevice = new BACnetDevice((BACnetDevice)sender);
            // e must be a MyEventArgs whose first argument is a bool. That flag also decides
            // whether the save flag is raised.
            bool refreshSignalsGrid = (bool)((MyEventArgs)e).Args[0];
            mExternal._bacDevices.Add(newDevice);
            // The device's Index is used as the guard, so a negative index adds the device but
            // creates no comm-error signal.
            CreateDeviceVirtualSignals(newDevice, newDevice.Index);

            if (refreshSignalsGrid)
            {
                UpdateNeedSave(string.Empty, e);
                UpdateSignalsGridView(string.Empty, e);
            }
        }

        /// <summary>
        /// Replaces all devices with the discovered set; OVERWRITE also clears every signal. For
        /// each device, its comm-error signal is recreated and then its objects are appended in
        /// instance order.
        /// </summary>
        private void IntializeAllDevices(object sender, EventArgs e)
        {
            var allDevices = (List<BACnetDevice>)sender;
            MyEventArgs e2 = (MyEventArgs)e;
            List<BACNetClientObject> allObjects = (List<BACNetClientObject>)e2.Args[0];
            BacnetDiscoverImportMode importMode = (BacnetDiscoverImportMode)e2.Args[1];

            // Devices are always replaced. Signals are cleared only in OVERWRITE mode; otherwise
            // discovered objects are appended after the existing ones.
            mExternal._bacDevices.Clear();
            if (importMode == BacnetDiscoverImportMode.OVERWRITE)
            {
                //Delete all signals
                mInternal._asciiObjects.Clear();
                mExternal._bacObjects.Clear();
            }

            for (int i = 0; i < allDevices.Count; i++)
            {
                mExternal._bacDevices.Add(allDevices[i]);
                // Any comm-error signal the device already has is removed before a new one is
                // made, so a repeated import does not duplicate it.
                DeleteDeviceVirtualSignals(allDevices[i]);
                CreateDeviceVirtualSignals(allDevices[i], allDevices[i].Index);

                List<BACNetClientObject> objects2Add = allObjects.Where(
                    x => x.devIndex == allDevices[i].Index).OrderBy(x => x.bacInstance).ToList();
                for (int j = 0; j < objects2Add.Count; j++)
                {
                    // configID is the current list length, so each object goes at the end. For
                    // example, with 12 signals the next one gets configID 12 and string "D0012".
                    int configID = mInternal._asciiObjects.Count;
                    mInternal.CreateASCIIObject(configID, configID, objects2Add[j].description,
                        true, "D" + configID.ToString().PadLeft(4, '0'),
                        JalvirixAscii.GetRWModeFromBACnetClient(objects2Add[j].typeIndex));
                    mInternal.objectsCount++;

                    mExternal.CreateBACnetObject(mExternal._bacObjects.Count, mExternal._bacObjects.Count,
                        objects2Add[j].devIndex, objects2Add[j].typeIndex, objects2Add[j].bacInstance);
                    mExternal.objectsCount++;
                }
            }

            UpdateNeedSave(string.Empty, e);
            UpdateSignalsGridView(string.Empty, e);
        }

        private void AddObjects(object sender, EventArgs e)
        {
            // EDE objects are sorted by instance across all devices and then appended, so objects
            // of different devices can be interleaved.
            var objects = ((List<EdeObject>)sender).OrderBy(x => x.Instance).ToList();
            foreach (var obj in objects)
            {
                int configID = mInternal._asciiObjects.Count;
                mInternal.CreateASCIIObject(configID, configID, obj.Name,
                    true, "D" + configID.ToString().PadLeft(4, '0'),
                   AsciiReadWrite.READ, false, AsciiAdMode.ANALOG, false, false, false);
                mInternal.objectsCount++;

                // The BACnet object gets the same configID as its ASCII partner, keeping the pair
                // aligned.
                mExternal.CreateBACnetObject(configID, configID, obj.DeviceIndex, obj.Type, obj.Instance);
                mExternal.objectsCount++;
            }
            UpdateNeedSave(string.Empty, e);
        }

        private void ModifyDeviceUpdate(object sender, MyEventArgs e)
        {
            MyEventArgs devAndIndex = e;
            // The device is copied from the sender before it is stored; the form's own instance is
            // not kept.
            BACnetDevice newDevice = new BACnetDevice((BACnetDevice)sender);
            int indexSelect = (int)devAndIndex.Args[0];
            bool needUpdateForm = (bool)devAndIndex.Args[1];
            // An index beyond the device list is ignored.
            if (indexSelect >= mExternal._bacDevices.Count) //Device not found, there was an object not added in DataGridview yet -> Exit
            {
                return;
            }
            else
            {
                mExternal._bacDevices[indexSelect] = newDevice;
            }

            // The grid and save flag are refreshed only when the sender asks for it.
            if(needUpdateForm)
            {
                UpdateSignalsGridView(string.Empty, e);
                UpdateNeedSave(string.Empty, e);
            }
        }

        /// <summary>
        /// Inserts the device's comm-error signal just after the last existing virtual signal, so
        /// virtual signals stay grouped at the top. A negative index means the device is not added.
        /// </summary>
        private void CreateDeviceVirtualSignals(BACnetDevice device, int enabledIndex)
        {
            if (enabledIndex < 0)
            {
                return;
            }

            // With virtual signals at configIDs 0 and 1, the new signal goes to 2. Objects after
            // position 1 are shifted up by one first, and CreateErrorSignal then fills configID 2.
            int idToInsertSignal = CalculteIdToInsertSignal(device);
            int incrementIndex = 1;

            // Objects from the insert point onward shift up by one to free the configID.
            mInternal.IncrementIdxConfig(idToInsertSignal - 1, incrementIndex);
            mExternal.IncrementIdxConfig(idToInsertSignal - 1, incrementIndex);

            CreateErrorSignal(device, idToInsertSignal);

            //Refresh position in grid
            mInternal._asciiObjects = mInternal._asciiObjects.OrderBy(x => x.configID).ToList();
            mExternal._bacObjects = mExternal._bacObjects.OrderBy(o => o.configID).ToList();
        }


        /// <summary>
        /// Returns 0 when no virtual signal exists, else one past the highest virtual configID. For
        /// example, virtual signals at 0 and 1 give 2.
        /// </summary>
        private int CalculteIdToInsertSignal(BACnetDevice device)
        {
            var temp = mExternal._bacObjects.Where(x => x.isVirtual).ToList();

            if (temp.Count == 0)
            {
                return 0;
            }
            else
            {
                return temp.OrderByDescending(x => x.configID).First().configID + 1;
            }
        }

        private void CreateErrorSignal(BACnetDevice device, int configID = -1)
        {
            int id;
            // Without a configID, each side appends at its own current count.
            if (configID == -1)
            {
                id = mInternal._asciiObjects.Count;
            }
            else
            {
                id = configID;
            }
            // The string is "D" plus the padded id plus the device index. For example, id 2 on
            // device 3 gives "D00023".
            mInternal.CreateASCIIObject(id, id, "Comm Error", true, "D" + id.ToString().PadLeft(4, '0') + device.Index,
                    AsciiReadWrite.READ, false, AsciiAdMode.ANALOG, true, true, false);

            if (configID == -1)
            {
                id = mExternal._bacObjects.Count;
            }
            else
            {
                id = configID;
            }
            // The BACnet half uses the same id as the ASCII half, so the pair stays aligned. It is
            // a BI object tied to the device.
            mExternal.CreateBACnetObject(id, id, device.Index, BacnetType.BI, -1, true, true, true);  //Virtual object -> BI with SOV

            // Counters are reset from the list lengths rather than increased, so they match
            // however many objects exist.
            mInternal.objectsCount = mInternal._asciiObjects.Count;
            mExternal.objectsCount = mExternal._bacObjects.Count;
        }


        private void ModifyDevice(object sender, EventArgs e)
        {
            MyEventArgs devAndIndex = (MyEventArgs)e;
            BACnetDevice newDevice = new BACnetDevice((BACnetDevice)sender);
            int indexSelect = (int)devAndIndex.Args[0];

            // Unlike ModifyDeviceUpdate there is no range check, so an index outside the device
            // list throws.
            mExternal._bacDevices[indexSelect] = newDevice;
            UpdateNeedSave(string.Empty, e);
        }

        /// <summary>
        /// Removes the device's comm-error signal and the device. Its remaining objects are
        /// orphaned with devIndex -1, and devices with higher indices are shifted down by one.
        /// </summary>
        private void RemoveDevice(object sender, EventArgs e)
        {
            BACnetDevice deleteDevice = new BACnetDevice((BACnetDevice)sender);
            bool refreshSignalsGrid = (bool)((MyEventArgs)e).Args[0];

            // The comm-error signal is removed while the device still has its old index, before
            // DeleteDevice changes the device list.
            DeleteDeviceVirtualSignals(deleteDevice);
            mExternal.DeleteDevice(deleteDevice);

            //Subir en uno el resto de signals que pertenecian a dev con id superior
            for (int i = 0; i < mExternal._bacObjects.Count; i++)
            {
                // For example, when device 1 is removed, its objects get devIndex -1, device 2
                // objects move to 1, and device 0 objects stay. Objects already at -1 are left
                // alone.
                BACNetClientObject newObject = new BACNetClientObject(mExternal._bacObjects[i]);
                if (newObject.devIndex != -1)
                {
                    if (newObject.devIndex == deleteDevice.Index) //Modificado para el SIGNAL_REMOVED
                    {
                        newObject.devIndex = -1;
                    }
                    else if (newObject.devIndex > deleteDevice.Index)
                    {
                        newObject.devIndex--;
                    }
                }
                mExternal._bacObjects[i] = newObject;
            }

            if (refreshSignalsGrid)
            {
                UpdateNeedSave(string.Empty, e);
                UpdateSignalsGridView(string.Empty, e);
            }
        }

        private void DeleteDeviceVirtualSignals(BACnetDevice newDevice, int index = -1)
        {
            if (index == -1) index = newDevice.Index;
            // Only virtual signals of the device are picked, so its real objects are left in
            // place.
            var signalsToDelete = mExternal._bacObjects.Where(x => x.devIndex == index && x.isVirtual).ToList();
            // Deletes in descending configID order so earlier removals do not renumber the ones
            // still pending.
            foreach (var obj in signalsToDelete.OrderByDescending(x => x.configID))
            {
                // DeleteObject takes a list index, and configID works as one because DeleteObject
                // keeps configID equal to the position.
                DeleteObject(obj.configID);
            }
        }

        public override List<int> GetListVisibleCols()
        {

            List<int> visibleCols = new List<int>();
            int offset = 0;

            // The internal protocol adds its visible column indices from offset 0. The external
            // protocol adds its own, shifted by the internal column count.
            mInternal.GetVisibleColumns(visibleCols, offset);

            offset += mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleCols, offset);

            return visibleCols;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> retCols = new List<DataGridViewColumn>();
            // The conversion headers are added only while conversions are enabled.
            if (ConversionsEnabled())
            {
                retCols.AddRange(JalvirixConversion.GetColumnHeaders());
            }
            return retCols;
        }

        public override void LoadInternalConfigOptions(Control _formInternal)
        {
            frmInternalAscii _internalForm = (frmInternalAscii)_formInternal;
            mInternal.LoadFormOptions(_internalForm, false);
        }

        public override void LoadExternalConfigOptions(Control _formExternal)
        {
            frmExternalBacnet _externalForm = (frmExternalBacnet)_formExternal;
            // The comm object is null until InitializeExternalComms has run.
            mExternal.LoadFormOptions(_externalForm, _mComm);
        }

        public override void InitializeExternalComms(SelroTor.V6CommObject commObject, Control frmExternal)
        {
            frmExternalBacnet _externalForm = (frmExternalBacnet)frmExternal;
            _mComm = commObject;
            _externalForm.InitializeComms(_mComm);
            // The form is told the device limit held by the BACnet protocol.
            _externalForm.InitializeLicense(mExternal.maxDevices);
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils dgv)
        {
            // Hides the automatic BACnet name, BACnet instance and ASCII string controls, and
            // connects the enumeration dialogs to this project.
            dgv.cb_autoBacName.Visible = false;
            dgv.b_autoEnumBacInstance.Visible = false;
            dgv.cb_autoASCIIString.Visible = false;

            dgv.AutoEnumASCII += AutoEnumASCII;
            dgv.AutoEnumRegister += AutoEnumRegister;

            return dgv;
        }

        private void AutoEnumASCII(object sender, MyEventArgs e)
        {
            AsciiAutoEnumStruct dialogResult = (AsciiAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cellCollection = (DataGridViewSelectedCellCollection)e.Args[0];

            // The column offset is 0 because the ASCII columns start the row. Save is flagged only
            // when the protocol reports success.
            if (!mInternal.AutoASCIIString(dialogResult.StartIndex, dialogResult.Increment, cellCollection, 0))
            {
                return;
            }

            UpdateNeedSave(sender, e);
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            QuameTix.Common.AutoEnumStruct dialogResult = (QuameTix.Common.AutoEnumStruct)sender;
            DataGridViewSelectedCellCollection cellCollection = (DataGridViewSelectedCellCollection)e.Args[0];

            // The BACnet columns are offset by the internal column count.
            if (!mExternal.AutoEnumRegisters(dialogResult.StartIndex, dialogResult.Increment, cellCollection, mInternal.columnsCount))
            {
                return;
            }

            UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// Swaps signal numbers between two moved rows in both the internal and external ID
        /// columns, so both halves keep matching.
        /// </summary>
        public override void ModifyMoveRow(DataGridViewRow dataGridViewRow, DataGridViewRow prevRow)
        {
            int configIDRow = Convert.ToInt32(dataGridViewRow.Cells[0].Value);
            dataGridViewRow.Cells[0].Value = prevRow.Cells[0].Value;
            // Cell columnsCount is the first external column, and it holds the signal number too.
            // For example, swapping rows 4 and 5 updates both columns in both rows.
            dataGridViewRow.Cells[mInternal.columnsCount].Value = prevRow.Cells[0].Value;
            prevRow.Cells[0].Value = configIDRow.ToString();
            prevRow.Cells[mInternal.columnsCount].Value = configIDRow.ToString();
        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool retVal = true;
            // Column indices are split by range and passed to the protocol that owns them.
            if (columnIndex < mInternal.columnsCount)
            {
                retVal = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                retVal = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }

            // Columns beyond both protocols, such as the conversion cells, allow multi-change.
            return retVal;
        }

        /// <summary>
        /// objectId is used as a list index, which relies on configID matching position.
        /// </summary>
        public override bool IsEnabledObject(int objectId)
        {
            if (mExternal.IsEnabledDevice(mExternal._bacObjects[objectId])) //Internal enabled is checked after
            {
                return true;
            }
            return false;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            // The external check runs only after a passing internal check. Its column index is
            // shifted, so it is negative for internal columns.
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

        public override bool ChangedIPDetected(string ip)
        {
            // The new address is passed to the BACnet side, and the method always returns true.
            mExternal.UpdateBBMDIP(ip);
            return true;
        }

        public override bool IncludeTableBorder(int objIndex, int lastIndex)
        {
            try
            {
                // One past the last object means the end of the table, so no border is drawn.
                if (objIndex == mExternal._bacObjects.Count)
                {
                    return false;
                }
                // A border is drawn where the device changes between consecutive rows.
                if (mExternal._bacObjects[objIndex].devIndex != mExternal._bacObjects[lastIndex].devIndex)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                // Any exception, such as an out-of-range lastIndex, is logged and draws no border.
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            // These take a row that is already split and apply none of the cross-protocol rules of
            // CheckThisRowSpecific.
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out _);
            }
            else if (colIndex >= mInternal.columnsCount && colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out _);
            }
            // Columns outside both protocols, such as the conversion cells, are always accepted.
            return true;
        }

        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            if(HideDisabledRows)
            {
                // objCfgId is used as a list index into _bacObjects, which relies on configID
                // matching the position.
                row.Visible = mExternal.IsEnabledDevice(mExternal._bacObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }
}
