/*
 * Joins a BACnet server model, a LON model and a Modbus model into one gateway project whose
 * signals are pairs: BACnet object i in mInternal._bacObjects and LON object i in
 * mExternal._lonObjects, which share a ConfigID. Grid rows hold the internal columns, then the
 * external ones, then conversion or Modbus cells, and validation, saving and cell checks split a
 * row back by those column ranges. Before packaging, PreXBLActions copies active signals on
 * enabled devices into enabled lists, renumbers and sorts them, and builds conversion, alarm,
 * state and, with Modbus, link tables. PostXBLActions re-sorts the BACnet list by ConfigID, and
 * the device handlers keep pairs and device indexes aligned.
 */
using ClosedXML.Excel;
using QuameTix.Common;
using QuameTix.JalvirixUtils;
using QuameTix.Protocols;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.LON;
using QuameTix.Protocols.LON.External;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.Internal;
using Resources = QuameTix.Properties.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix.Projects
{
    /// <summary>
    /// Holds the three protocol objects and answers the base project's calls by delegating to them.
    /// Most members either split a combined grid row into per-protocol column ranges or walk the
    /// two signal lists in step.
    /// </summary>
    public class JalvirixProjectBacnetLon : JalvirixProject
    {
        /// <summary>
        /// BACnet side. Its _bacObjects list and mExternal._lonObjects must hold the same number of
        /// entries in the same order, because nearly every method reads index i of both.
        /// </summary>
        private InternalBacNet mInternal;
        private ExternalLon mExternal;
        /// <summary>
        /// Modbus side, used when the extra protocol is MBS. The constructor creates one, and
        /// ParseExtraProtocol replaces it with a new instance when a saved MBS node is read.
        /// </summary>
        private InternalMbs mExtraMBS;
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        /// <summary>
        /// Private and not assigned anywhere in this class, so it keeps its default of 0 and
        /// UpdateProjectLicense always takes its limit branch.
        /// </summary>
        private int licenseType;
        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        #region Form Handlers
        /// <summary>
        /// These events are raised by the private forwarding handlers further down, which pass
        /// protocol and form events on to whoever subscribed to the project. Most of them pass an
        /// empty string as sender.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumColMainHandler;
        public override event EventHandler StopUpdateSignalsGridView;
        #endregion

        public override CompId CompatibilityID 
        { 
            get { return CompId.IBOX_BAC_LON; }
        }

        /// <summary>
        /// Creates its own protocol objects instead of using the enum arguments, which only go to
        /// the base constructor. initializeForm is passed on to the BACnet and LON objects, while
        /// the Modbus object gets true as its first argument in both places it is created.
        /// </summary>
        public JalvirixProjectBacnetLon(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            // Create internal protocol
            mInternal = new InternalBacNet(initializeForm);
            // UpdateSignalsGridViewInternal and UpdateSignalsGridView both lead to UpdateSignals,
            // so either one refreshes the whole grid. UpdateObjectInDataGridView from either side
            // refreshes a single signal.
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.UpdateNeedSave += UpdateNeedSaveProtocol;
            mInternal.UpdateSignalsGridView += UpdateSignals;

            // Create external protocol
            mExternal = new ExternalLon(Internal_Protocol.BACNET, initializeForm);
            mExternal.UpdateObjectInDataGridView += UpdateThisSignal;
            // The LON auto-enumeration event is passed straight on to AutoEnumColMainHandler with
            // its original sender.
            mExternal.AutoEnumRegistersHandler += AutoEnumRegistersHandler;

            // Create extra protocol
            mExtraMBS = new InternalMbs(true, initializeForm);

            // Adds 0 to the OemCodes list inherited from the base project.
            OemCodes.Add(0);
        }

        #region XML

        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocol(node);
        }

        /// <summary>
        /// Only a ProtocolType of "MBS" does anything: it builds a new Modbus object with true for
        /// both constructor arguments and lets it parse the node. "ASCII" and any other value keep
        /// the current mExtraMBS. A node without the ProtocolType attribute throws a
        /// NullReferenceException when .Value is read.
        /// </summary>
        public override void ParseExtraProtocol(XmlNode node)
        {
            string valueNodeValue = node.Attributes["ProtocolType"].Value.ToString();
            switch (valueNodeValue)
            {
                case "MBS":
                    mExtraMBS = new InternalMbs(true, true);
                    mExtraMBS.ParseProtocolXML(node);
                    break;
                case "ASCII":
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// The three XML writers pass node to their protocol by value and return the element that
        /// protocol builds. The ref parameter is never reassigned here.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExtraXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExtraMBS.GetXMLProtocol(node, xDoc);
        }

        #endregion

        #region Xif Packaging
        /// <summary>
        /// Packaging is delegated: BACnet builds the internal node, LON builds the external one,
        /// and the Modbus object builds the extra node with its own internal-node method. Each
        /// returns false with a message on failure.
        /// </summary>
        public override bool CreateInternalXBLNode(out XblNode internalNode, out string messageError)
        {
            return mInternal.CreateInternalXBLNode(out internalNode, out messageError);
        }

        public override bool CreateExternalXBLNode(out XblNode externalNode, out string messageError)
        {
            return mExternal.CreateExternalXBLNode(out externalNode, out messageError);
        }

        public override bool CreateExtraXBLNode(out XblNode internalNode, out string messageError)
        {
            return mExtraMBS.CreateInternalXBLNode(out internalNode, out messageError);
        }

        /// <summary>
        /// Always reports that this project type carries an extra protocol.
        /// </summary>
        public override bool ExtraProtocolEnabled()
        {
            return true;
        }

        #endregion

        #region XBL
        /// <summary>
        /// Prepares the enabled lists and tables that packaging reads. messageError stays empty on
        /// success. Any exception is logged and turned into false with the resource error text, and
        /// the lists keep whatever state they had reached.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";

            try
            {
                // ExtraProtocol comes from the base project. With Modbus, the three-protocol
                // overload below does the whole job; otherwise the two-protocol path that follows
                // runs.
                if (ExtraProtocol == Extra_Protocol.MBS)
                {
                    PreXBLActions(true);
                }
                else
                {
                    // Every enabled list is replaced with a new empty one, so a second build does
                    // not append to the first.
                    mInternal._enabledBacObjects = new List<BACNetSrvObject>();
                    mInternal._errorSignals = new List<BACNetSrvObject>();
                    mExternal._enabledLonObjects = new List<LonObject>();
                    mExternal._enabledLonErrorObjects = new List<LonObject>();
                    mExternal._enabledDevices = new List<LonDevice>();


                    mExternal._enabledDevices = new List<LonDevice>();

                    // Objects are paired by list position: the BACnet object at index i and the
                    // LON object at index i describe the same signal, so both lists must stay the
                    // same length and order.
                    for (int i = 0; i < mInternal._bacObjects.Count; i++)
                    {
                        // The LON object is read at the same index i as the BACnet object. An
                        // inactive signal, or one whose LON object is on a disabled device, is
                        // therefore left out of both enabled lists together.
                        if (mInternal._bacObjects[i].Active
                            && !mInternal._bacObjects[i].IsVirtual
                            && mExternal.IsEnabledDevice(mExternal._lonObjects[i]))
                        {
                            BACNetSrvObject newObj = new BACNetSrvObject(mInternal._bacObjects[i]);
                            // ExternalID is the object's position in the enabled list, counting
                            // from 0 in the order objects pass this filter. For example, if
                            // objects 0, 2 and 5 pass, their ExternalIDs are 0, 1 and 2.
                            newObj.ExternalID = (short)mInternal._enabledBacObjects.Count;
                            mInternal._enabledBacObjects.Add(newObj);

                            // In this branch both enabled lists grow together, so the LON copy's
                            // externalID equals the ExternalID just given to its BACnet partner.
                            LonObject tmpLONobj = new LonObject(mExternal._lonObjects[i]);
                            tmpLONobj.externalID = (short)mExternal._enabledLonObjects.Count;
                            mExternal._enabledLonObjects.Add(tmpLONobj);
                        }
                        else if (mInternal._bacObjects[i].Active
                            && mInternal._bacObjects[i].IsVirtual
                            && mExternal.IsEnabledDevice(mExternal._lonObjects[i]))
                        {
                            // Active virtual signals on enabled devices go into the error lists
                            // instead and are numbered from 0 on their own. For example, with
                            // non-virtual objects at 0 and 1 and a virtual one at 2, the virtual
                            // one gets error index 0.
                            BACNetSrvObject newObjErrorSignal = new BACNetSrvObject(mInternal._bacObjects[i]);
                            newObjErrorSignal.ExternalID = (short)mInternal._errorSignals.Count;
                            mInternal._errorSignals.Add(newObjErrorSignal);

                            LonObject tmpLONobj = new LonObject(mExternal._lonObjects[i]);
                            tmpLONobj.externalID = (short)mExternal._enabledLonErrorObjects.Count;
                            mExternal._enabledLonErrorObjects.Add(tmpLONobj);
                        }
                    }

                    // This must run after the enabled LON lists are filled, because the per-device
                    // error index below looks devices up in _enabledDevices by deviceIndex.
                    mExternal.CreateEnabledDevicesList();

                    // The error lists were filled in step, so index i in _errorSignals and in
                    // _enabledLonErrorObjects is the same signal. A deviceIndex of -1 means no
                    // device, so there is nothing to attach.
                    for (int i = 0; i < mInternal._errorSignals.Count; i++)
                    {
                        // deviceIndex is read from the LON error object at the same position i as
                        // the BACnet error signal.
                        var devIndex = mExternal._enabledLonErrorObjects[i].deviceIndex;
                        if (devIndex != -1)
                        {
                            // The device is copied, changed and stored back at devIndex, following
                            // the same copy-then-replace pattern used for list elements throughout
                            // this class.
                            LonDevice tmpDevice = new LonDevice(mExternal._enabledDevices[devIndex]);
                            // For now idxCommError holds the BACnet ObjectID of the error signal.
                            // It is turned into a table position further down, once the ID table
                            // has been built.
                            tmpDevice.idxCommError = mInternal._errorSignals[i].ObjectID;
                            mExternal._enabledDevices[devIndex] = tmpDevice;
                        }
                    }

                    // The auxiliary ID table is built from the list in ObjectID order, so the sort
                    // has to happen first. ExternalID still points into _enabledLonObjects by its
                    // pre-sort position.
                    mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.ObjectID).ToList();

                    mInternal.FillBacOnbjectAuxTable();

                    // Each ID-table entry's externalID selects a LON object. That LON object is
                    // then given the entry's table position i, which makes the LON-to-BACnet link
                    // point at the sorted slot.
                    for (int i = 0; i < mInternal._bacObjectIdTable.Count; i++)
                    {
                        var externalID = mInternal._bacObjectIdTable[i].externalID;
                        // An entry with externalID -1 has no LON partner, and virtual entries were
                        // never placed in _enabledLonObjects, so both kinds are skipped. For
                        // example, if entry 3 has externalID 1, enabled LON object 1 gets
                        // externalID 3.
                        if (externalID != -1 && mInternal._bacObjectIdTable[i].isVirtual == false)
                        {
                            var tmpLONobj = new LonObject(mExternal._enabledLonObjects[externalID]);
                            tmpLONobj.externalID = (short)i;
                            mExternal._enabledLonObjects[externalID] = tmpLONobj;
                        }
                    }

                    // Runs over every enabled device, including devices that received no ObjectID
                    // in the error loop above. Their current idxCommError goes through the same
                    // lookup.
                    for (int i = 0; i < mExternal._enabledDevices.Count; i++)
                    {
                        var dev = new LonDevice(mExternal._enabledDevices[i]);
                        // Turns the stored ObjectID into its position in the ID table. FindIndex
                        // returns -1 when no entry has that ID.
                        dev.idxCommError =
                            mInternal._bacObjectIdTable.FindIndex(x => x.objectID == dev.idxCommError);
                        mExternal._enabledDevices[i] = dev;
                    }

                    // Sorting LON objects changes their positions, so UpdateBACNetIndexes must run
                    // afterwards to point each BACnet object back at its LON object's new index.
                    mExternal.SortLONArray();
                    UpdateBACNetIndexes();

                    // Resetting the generator to 0 before building the alarm and fault tables
                    // means every build numbers them the same way.
                    mInternal.ncProcIdGenerator = 0;
                    mInternal.CreateAlarmFaultTables();

                    // Conversions are rebuilt from the final enabled lists, so the ConversionIDs
                    // match the order that gets sent to the device.
                    CreateConversionsTable();
                    // The states table is built last, after the conversion IDs have been assigned
                    // from the final enabled lists.
                    mInternal.CreateStatesTable();
                }
            }
            catch (Exception ex)
            {
                // A failure in any step above ends here. The enabled lists are not reset, so they
                // may hold a partly built state.
                JalvirixLog.WriteError(ex);
                messageError = Resources.error_preXBLActions;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the three-way BACnet, LON and Modbus link tables. Every Active object on an
        /// enabled device is included, virtual ones too, unlike the path without the extra
        /// protocol.
        /// </summary>
        internal void PreXBLActions(bool extraProtocol)
        {
            // A new LinkTable is created on every build, and CreateLinkTables also clears it
            // before filling it.
            mLinkTable = new LinkTable();
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mInternal._errorSignals = new List<BACNetSrvObject>();
            mExternal._enabledLonObjects = new List<LonObject>();
            mExternal._enabledLonErrorObjects = new List<LonObject>();
            mExternal._enabledDevices = new List<LonDevice>();
            // The Modbus enabled list is reset together with the BACnet and LON lists, because the
            // loop below fills all of them.
            mExtraMBS.EnabledMbsObjects = new List<MbsObject>();

            // Counts the Modbus slots used so far. Each object takes one slot, or two when
            // FormatExtra is 1. For example, with three objects in double format the Modbus
            // externalIDs are 0, 2 and 4.
            int externalIndex = 0;
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // Unlike the two-protocol path, virtual objects are not filtered out here. Every
                // active signal on an enabled device gets a BACnet entry and a Modbus entry, and
                // its LON copy goes to either the error list or the ordinary list.
                if (mInternal._bacObjects[i].Active
                    && mExternal.IsEnabledDevice(mExternal._lonObjects[i]))
                {
                    BACNetSrvObject newObj = new BACNetSrvObject(mInternal._bacObjects[i]);
                    newObj.ExternalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(newObj);

                    // A virtual signal's LON copy goes only to the error list, so it has no entry
                    // in _enabledLonObjects.
                    if (mInternal._bacObjects[i].IsVirtual)
                    {
                        LonObject tmpLONobj = new LonObject(mExternal._lonObjects[i]);
                        tmpLONobj.externalID = (short)mExternal._enabledLonObjects.Count;
                        // The externalID is taken from the count of the non-error list, so error
                        // entries share their numbering with the ordinary LON objects.
                        mExternal._enabledLonErrorObjects.Add(tmpLONobj);
                    }
                    else
                    {
                        LonObject tmpLONobj = new LonObject(mExternal._lonObjects[i]);
                        // The count has already been incremented by the Add above, so subtracting
                        // 1 gives the ExternalID just assigned to the matching BACnet object.
                        tmpLONobj.externalID = (short)mInternal._enabledBacObjects.Count - 1;
                        mExternal._enabledLonObjects.Add(tmpLONobj);
                    }
                    // CreateMBSObjectExtra receives the original BACnet object and the current
                    // slot counter, so consecutive Modbus objects get the slot numbers described
                    // by the counter comment above.
                    MbsObject tmpMBSObj
                        = mExtraMBS.CreateMBSObjectExtra(mInternal._bacObjects[i], externalIndex);
                    mExtraMBS.EnabledMbsObjects.Add(tmpMBSObj);
                    if (mExtraMBS.FormatExtra == 1)
                        ++externalIndex;// double size
                    ++externalIndex;
                }
            }


            // Conversion IDs are computed from the enabled lists at this point, so the loop below
            // can copy each BACnet ConversionID to the Modbus object at the same index.
            CreateConversionsTable();
            // EnabledMbsObjects was filled in the same order as _enabledBacObjects, so index i
            // refers to the same signal in both lists.
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // Modbus objects take the BACnet conversion, not the LON one.
                mExtraMBS.EnabledMbsObjects[i].conversionID
                    = mInternal._enabledBacObjects[i].ConversionID;
            }

            // Must run before CreateLinkTables, which walks _enabledDevices and rewrites each
            // idxCommError.
            mExternal.CreateEnabledDevicesList();

            // CreateLinkTables replaces every externalID with a link-item index, so the entries
            // created after this point refer to link items rather than list positions.
            CreateLinkTables();

            // These first entries link by ObjectID, using the BACnet order from before the sort.
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // Virtual signals link through their device. The error LON object is found by
                // ConfigID, and its device supplies idxCommError, which CreateLinkTables has
                // already turned into a link-item index.
                if (mInternal._enabledBacObjects[i].IsVirtual)
                {
                    var errorIndex = mExternal._enabledLonErrorObjects
                        .FindIndex(x => x.configID == mInternal._enabledBacObjects[i].ConfigID);

                    // Assumes that every virtual BACnet object has a matching error LON object. If
                    // FindIndex returns -1, the indexing here throws.
                    var devIndex = mExternal._enabledLonErrorObjects[errorIndex].deviceIndex;
                    var externalID = mExternal._enabledDevices[devIndex].idxCommError;

                    // The link-item index is passed first and the BACnet ObjectID second.
                    mLinkTable.UpdateLinkTable(externalID, mInternal._enabledBacObjects[i].ObjectID);
                }
                else
                {
                    // A non-virtual signal adds two entries, one from its LON link item and one
                    // from its Modbus link item, both paired with the same ObjectID.
                    var externalID = mExternal._enabledLonObjects
                        .FindIndex(x => x.configID == mInternal._enabledBacObjects[i].ConfigID);

                    externalID = mExternal._enabledLonObjects[externalID].externalID;

                    mLinkTable.UpdateLinkTable(externalID, mInternal._enabledBacObjects[i].ObjectID);

                    // The Modbus entry is found by ConfigID in the same way. If none matches,
                    // FindIndex gives -1 and the indexing on the next line throws.
                    externalID = mExtraMBS.EnabledMbsObjects
                        .FindIndex(x => x.configID == mInternal._enabledBacObjects[i].ConfigID);

                    externalID = mExtraMBS.EnabledMbsObjects[externalID].externalID;

                    mLinkTable.UpdateLinkTable(externalID, mInternal._enabledBacObjects[i].ObjectID);

                }
            }

            // From here on, BACnet objects are addressed by their position in this ObjectID-sorted
            // list, which is the i passed to UpdateLinkTable below.
            mInternal._enabledBacObjects =
                mInternal._enabledBacObjects.OrderBy(x => x.ObjectID).ToList();

            mInternal.FillBacOnbjectAuxTable();

            // This second pass runs over the sorted list with the same lookups, but each link item
            // is now paired with the BACnet object's position i instead of its ObjectID.
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                if (mInternal._enabledBacObjects[i].IsVirtual)
                {
                    var errorIndex = mExternal._enabledLonErrorObjects
                        .FindIndex(x => x.configID == mInternal._enabledBacObjects[i].ConfigID);

                    var devIndex = mExternal._enabledLonErrorObjects[errorIndex].deviceIndex;
                    var externalID = mExternal._enabledDevices[devIndex].idxCommError;

                    // As in the first pass, a virtual signal's link goes through its device's
                    // idxCommError.
                    mLinkTable.UpdateLinkTable(externalID, i);
                }
                else
                {
                    var externalID = mExternal._enabledLonObjects
                        .FindIndex(x => x.configID == mInternal._enabledBacObjects[i].ConfigID);

                    externalID = mExternal._enabledLonObjects[externalID].externalID;

                    mLinkTable.UpdateLinkTable(externalID, i);

                    externalID = mExtraMBS.EnabledMbsObjects
                        .FindIndex(x => x.configID == mInternal._enabledBacObjects[i].ConfigID);

                    externalID = mExtraMBS.EnabledMbsObjects[externalID].externalID;

                    mLinkTable.UpdateLinkTable(externalID, i);
                }
            }

            // The LON loop below uses each object's position after this sort as its link index.
            mExternal.SortLONArray();

            // Each non-virtual LON object adds two entries keyed by its sorted position i: one
            // with its BACnet partner's link index and one with its Modbus partner's externalID
            // plus one.
            for (int i = 0; i < mExternal._enabledLonObjects.Count; i++)
            {
                // index of LON IO in LON array will be externalID of BACNET object.
                // BACNET indexes are assigned secuentally after sorting BACNET IO.
                if (mExternal._enabledLonObjects[i].isVirtual == false)
                {
                    var index = mInternal._enabledBacObjects
                        .FindIndex(x => x.ConfigID == mExternal._enabledLonObjects[i].configID);

                    // At this point ExternalID is the BACnet link-item index written by
                    // CreateLinkTables, not a list position.
                    var extBAC = mInternal._enabledBacObjects[index].ExternalID;
                    mLinkTable.UpdateLinkTable(extBAC, i);

                    index = mExtraMBS.EnabledMbsObjects
                        .FindIndex(x => x.configID == mExternal._enabledLonObjects[i].configID);

                    var extMBS = mExtraMBS.EnabledMbsObjects[index].externalID;
                    // The Modbus link ID is shifted by 1 here and in the loop below. Any change
                    // must keep the same offset on both sides.
                    mLinkTable.UpdateLinkTable(extMBS + 1, i);

                }
            }

            // Modbus objects are visited in their own list order, and every entry added here uses
            // the same plus-one offset as the Modbus entries in the LON loop.
            for (int i = 0; i < mExtraMBS.EnabledMbsObjects.Count; i++)
            {
                // A virtual Modbus object links through the comm-error item of the device that
                // owns the matching error LON object.
                if (mExtraMBS.EnabledMbsObjects[i].isVirtual)
                {
                    var errorIndex = mExternal._enabledLonErrorObjects
                        .FindIndex(x => x.configID == mExtraMBS.EnabledMbsObjects[i].configID);

                    var devIndex = mExternal._enabledLonErrorObjects[errorIndex].deviceIndex;
                    var externalID = mExternal._enabledDevices[devIndex].idxCommError;

                    // idxCommError is the device's link-item index from CreateLinkTables, shifted
                    // by the same offset as the other Modbus-side entries.
                    mLinkTable.UpdateLinkTable(externalID + 1, i);
                }
                else
                {
                    // extBAC first holds a position in the BACnet list and is then reused for a
                    // position in the LON list, and extMBS holds a LON link index.
                    var extBAC = mInternal._enabledBacObjects
                        .FindIndex(x => x.ConfigID == mExtraMBS.EnabledMbsObjects[i].configID);

                    var externalID = mInternal._enabledBacObjects[extBAC].ExternalID;
                    mLinkTable.UpdateLinkTable(externalID + 1, i);

                    extBAC = mExternal._enabledLonObjects
                        .FindIndex(x => x.configID == mExtraMBS.EnabledMbsObjects[i].configID);

                    var extMBS = mExternal._enabledLonObjects[extBAC].externalID;
                    mLinkTable.UpdateLinkTable(extMBS + 1, i);
                }
            }
            // The generator is reset before the alarm and fault tables are built, just as in the
            // two-protocol path.
            mInternal.ncProcIdGenerator = 0;
            mInternal.CreateAlarmFaultTables();

            // Conversions are rebuilt after the sort, so activeConversions is filled in the sorted
            // BACnet order that the final tables use.
            CreateConversionsTable();
            mInternal.CreateStatesTable();
        }


        /// <summary>
        /// Link types used here: 0 is a source item, 1 is the BACnet or Modbus side, and 2 is the
        /// paired item created with the trailing true flag. Each object's externalID is replaced by
        /// the index of the item it creates.
        /// </summary>
        private void CreateLinkTables()
        {
            // The table is cleared first, so every item index returned below belongs to this build
            // only.
            mLinkTable.ClearTable();

            // BACNet links (only for internal protocol) ----> type 1
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                BACNetSrvObject tmpObj
                    = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                // The object is copied, changed and stored back into the list. Later lookups use
                // the list element, so the copy has to be written back.
                tmpObj.UseLinkTables = true;

                int tmpIdx = -1;
                // Each BACnet object adds a type 1 item that carries its ConversionID and a paired
                // type 2 item with no conversion. The index of the first item becomes the object's
                // ExternalID.
                tmpIdx = mLinkTable.CreateNewLinkItem(1,
                                                      tmpObj.ExternalID,
                                                      tmpObj.ConversionID, false);
                // The paired item is given the original ExternalID. Reassigning ExternalID must
                // happen after this call.
                mLinkTable.CreateNewLinkItem(2, tmpObj.ExternalID, 255, true);
                tmpObj.ExternalID = tmpIdx;
                mInternal._enabledBacObjects[i] = tmpObj;
            }


            // LON links (external protocol) ----> type 0
            for (int i = 0; i < mExternal._enabledLonObjects.Count; i++)
            {
                // LON objects add a type 0 item and a paired type 2 item, both carrying the
                // object's conversionID, whereas the second BACnet item has no conversion.
                LonObject tmpObj = new LonObject(mExternal._enabledLonObjects[i]);
                tmpObj.useLinkTables = true;
                int tmpIdx = -1;

                tmpIdx = (short)mLinkTable.CreateNewLinkItem(0,
                                                             tmpObj.externalID,
                                                             tmpObj.conversionID, false);
                mLinkTable.CreateNewLinkItem(2, tmpObj.externalID, tmpObj.conversionID, true);
                tmpObj.externalID = (short)tmpIdx;
                mExternal._enabledLonObjects[i] = tmpObj;
            }

            // Each device's comm-error link uses type 0 and a paired type 2 item, both without
            // conversion, and idxCommError is replaced by the index of the type 0 item.
            for (int i =0; i < mExternal._enabledDevices.Count; i++)
            {
                // Devices are changed in place instead of being copied, because the list element
                // itself is updated.
                mExternal._enabledDevices[i].useLinkTables = true;

                // 255 is used throughout this file to mean no conversion.
                int idx = (short)mLinkTable.CreateNewLinkItem(0,
                                             mExternal._enabledDevices[i].idxCommError, 255, false);
                mLinkTable.CreateNewLinkItem(2, mExternal._enabledDevices[i].idxCommError, 255, true);
                mExternal._enabledDevices[i].idxCommError = (short)idx;
            }

            // Modbus objects reverse the roles: the type 0 item has no conversion, and the paired
            // item is type 1 and carries the object's conversionID.
            for (int i = 0; i < mExtraMBS.EnabledMbsObjects.Count; i++)
            {
                MbsObject tmpObj = new MbsObject(mExtraMBS.EnabledMbsObjects[i]);
                tmpObj.useLinkTables = true;
                int tmpIdx = -1;

                tmpIdx = (short)mLinkTable.CreateNewLinkItem(0,
                                                             tmpObj.externalID, 255, false);
                mLinkTable.CreateNewLinkItem(1, tmpObj.externalID, 
                                             tmpObj.conversionID, true);
                tmpObj.externalID = (short)tmpIdx;
                mExtraMBS.EnabledMbsObjects[i] = tmpObj;
            }
        }

        /// <summary>
        /// For every LON object that has a table position, points the matching BACnet object's
        /// ExternalID at that LON object's index in the sorted list. An externalID of -1 means no
        /// link and is skipped.
        /// </summary>
        private void UpdateBACNetIndexes()
        {
           
            for (int i = 0; i < mExternal._enabledLonObjects.Count; i++)
            {
                // externalID here is a position in _bacObjectIdTable, set by the loop in
                // PreXBLActions that walks the ID table.
                var extID = mExternal._enabledLonObjects[i].externalID;

                if (extID != -1)
                {
                    var bacnetID = mInternal._bacObjectIdTable[extID].objectID;

                    // The object is found by ObjectID twice, once to copy it and once to find
                    // where to store the copy. For example, a LON object at sorted position 4 with
                    // externalID 2 reads table entry 2, say ObjectID 17, and the BACnet object
                    // with ObjectID 17 gets ExternalID 4.
                    BACNetSrvObject tmpBacNet
                        = new BACNetSrvObject(mInternal._enabledBacObjects
                                                .Find(x => x.ObjectID == bacnetID));

                    tmpBacNet.ExternalID = i;
                    var index = mInternal._enabledBacObjects
                                 .FindIndex(x => x.ObjectID == bacnetID);

                    mInternal._enabledBacObjects[index] = tmpBacNet;
                }
            }
        }

        /// <summary>
        /// Returns true for objects with no device (-1). Otherwise it returns true as soon as any
        /// LON device in the project is enabled, not only the device at deviceIndex.
        /// </summary>
        private bool EnabledLONDevice(int deviceIndex)
        {
            if (deviceIndex == -1) return true;
            foreach (var device in mExternal._lonDevices)
            {
                if (device.enabled) return true;
            }
            return false;
        }

        /// <summary>
        /// Gives each enabled object the index of its conversion chain in activeConversions, or 255
        /// when it has none. For BACnet input objects, filters alone do not create a conversion;
        /// operations do.
        /// </summary>
        private void CreateConversionsTable()
        {
            // activeConversions and activeMappings are base-project lists and are replaced on
            // every call, so conversion indexes only hold for the latest build.
            activeConversions = new List<Conversion>();
            activeMappings = new List<RemapLut>();
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                var id = 255;
                // For example, a non-input object with one filter and no operations gets a
                // conversion, an input object with the same filter gets 255, and any object with
                // at least one operation gets a conversion.
                if ((!JalvirixBACnet.ObjectIsInput(mInternal._enabledBacObjects[i])
                    && mInternal._enabledBacObjects[i].FilterIDs.Count > 0)
                    || mInternal._enabledBacObjects[i].OperationIDs.Count > 0
                    )
                    id = JalvirixConversion.CreateConversionList(
                                                        mInternal._enabledBacObjects[i].FilterIDs,
                                                        mInternal._enabledBacObjects[i].OperationIDs,
                                                        mFilters,
                                                        mOperations,
                                                        activeConversions);


                // The copy is written back so that the list element carries the new ConversionID.
                BACNetSrvObject tmpObject = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                tmpObject.ConversionID = (short)id;
                mInternal._enabledBacObjects[i] = tmpObject;
            }

            // LON objects have no input exception: any filter or operation produces a conversion.
            for (int i = 0; i < mExternal._enabledLonObjects.Count; i++)
            {
                var id = 255;
                if (mExternal._enabledLonObjects[i].filterIDs.Count > 0
                    || mExternal._enabledLonObjects[i].operationIDs.Count > 0)
                    id = JalvirixConversion.CreateConversionList(
                                                        mExternal._enabledLonObjects[i].filterIDs,
                                                        mExternal._enabledLonObjects[i].operationIDs,
                                                        mFilters,
                                                        mOperations,
                                                        activeConversions);

                LonObject tmpObject = new LonObject(mExternal._enabledLonObjects[i]);
                tmpObject.conversionID = (short)id;
                mExternal._enabledLonObjects[i] = tmpObject;
            }
        }
        /// <summary>
        /// Counterpart to PreXBLActions, run after packaging. Errors are logged and reported
        /// through messageError with the resource text.
        /// </summary>
        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";

            try
            {
                // Restores ConfigID order to the working list after the build has sorted lists by
                // other keys.
                mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                messageError = Resources.error_postXBLActions;
                return false;
            }
        }

        #endregion


        /// <summary>
        /// If XBLInfo has fewer than three elements, or the third is not an XblNode, the exception
        /// is logged and false is returned.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            try
            {
                // The BACnet parameters are read from the third XBL element, so the element order
                // in XBLInfo must be kept.
                mInternal.UpdateBACNetParametersFromXBL((XblNode)XBLInfo[2]);

            }
            catch (Exception _ex)
            {
                JalvirixLog.WriteError("UpdateProjectParametersFromXBL", _ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps a licence string to the object limit. Values not listed give -1, meaning no limit,
        /// and a string that is not a number throws. Only licence type 0 applies the limit.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // A non-numeric string throws here, before either limit changes. A null string
            // converts to 0, which falls into the default case and removes the limit.
            int intLicense = Convert.ToInt32(appLicense);

            // I/O limitation
            if (licenseType == 0)
            {
                // Both protocol limits are always set to the same value. For example, "600" sets
                // both to 600, and "500" sets both to -1.
                switch (intLicense)
                {
                    case 100:
                        mInternal.maxObjects = 100;
                        mExternal.maxObjects = 100;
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
                    default:
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// The listed sizes set the limit directly. Any other value clears the limit and, if a
        /// device licence was given, applies it through UpdateProjectLicense.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // selectedIndex is compared against licence sizes, not list positions. For example,
            // 250 sets both limits to 250, while 0 clears them and, with a deviceLicense of
            // "1200", UpdateProjectLicense then sets 1200.
            switch (selectedIndex)
            {
                case 100:
                    mInternal.maxObjects = 100;
                    mExternal.maxObjects = 100;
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
                default:
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense != null) this.UpdateProjectLicense(deviceLicense);
                    break;
            }

        }

        public override int GetActiveSignals()
        {
            // Counts every Active BACnet object, including virtual ones and those on disabled
            // devices, whereas CheckLicense keeps its own count. For example, five objects with
            // three active give 3.
            int activeCounter = 0;
            foreach (BACNetSrvObject obj in mInternal._bacObjects)
            {
                if (obj.Active)
                {
                    activeCounter++;
                }
            }
            return activeCounter;
        }

        public override int GetMaxSignals()
        {
            // Returns the BACnet limit, which the licence methods keep equal to the LON one. A
            // value of -1 means no limit.
            return mInternal.maxObjects;
        }

        internal static string GetLicenseComment(string appLicense)
        {
            // Returns "-" whatever appLicense holds.
            return "-";
        }
        #region SignalGridView

        /// <summary>
        /// Validates the internal columns, then the external ones, working on copies. The real row
        /// is only written back after each half passes, and null is returned on the first failure.
        /// indexChanged is shifted so that the external check receives a column index local to its
        /// own columns.
        /// </summary>
        public override DataGridViewRow CheckThisRow(DataGridViewRow oldDataRow, ref bool isCorrect, int indexChanged)
        {
            DataGridViewRow result;
            DataGridViewCell cell;
            int i;
            result = new DataGridViewRow();
            for (i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                // Each internal cell is cloned into a detached row, and Value is copied explicitly
                // after Clone. The source cell is made editable first, and the clone too, so the
                // internal check starts from editable cells.
                oldDataRow.Cells[i].ReadOnly = false;
                cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                cell.Value = oldDataRow.Cells[i].Value;
                result.Cells.Add(cell);
                cell.ReadOnly = false;
            }
            result = mInternal.CheckThisRow(result, indexChanged, ref isCorrect);
            if (!(isCorrect))
            {
                return null;
            }
            else
            {
                // The checked values and ReadOnly flags are copied back to the grid row only on
                // success, so a failed check leaves the row's values as they were.
                for (i = 0; i < mInternal.GetInternalCols().Count; i++)
                {
                    oldDataRow.Cells[i].Value = result.Cells[i].Value;
                    oldDataRow.Cells[i].ReadOnly = result.Cells[i].ReadOnly;
                }
                result = new DataGridViewRow();
                // External cells start right after the internal ones. For example, with 10
                // internal and 8 external columns, cells 10 to 17 are copied and an indexChanged
                // of 12 reaches the LON check as 2.
                for (i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                {
                    oldDataRow.Cells[i].ReadOnly = false;
                    cell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                    cell.Value = oldDataRow.Cells[i].Value;
                    result.Cells.Add(cell);
                    cell.ReadOnly = false;
                }
                result = mExternal.CheckThisRow(result, indexChanged - mInternal.GetInternalCols().Count, ref isCorrect);
                if (!(isCorrect))
                {
                    return null;
                }
                else
                {
                    // These cells are copied back with the same offset: grid cell i takes the
                    // checked row's cell at i minus the internal column count.
                    for (i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                    {
                        oldDataRow.Cells[i].Value = result.Cells[i - mInternal.GetInternalCols().Count].Value;
                        oldDataRow.Cells[i].ReadOnly = result.Cells[i - mInternal.GetInternalCols().Count].ReadOnly;
                    }

                    // Runs last, so its ReadOnly settings for the name, the index and fixed
                    // objects override whatever the protocol checks set.
                    oldDataRow = this.CheckThisRowSpecific(oldDataRow, indexChanged);

                    return oldDataRow;
                }
            }
        }

        private void UpdateSignals(object sender, EventArgs e)
        {
            // The forwarding handlers raise the project events with an empty string as sender
            // instead of the original sender.
            UpdateSignalsGridView("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModificationModel, and it is passed on unchanged as the
            // sender of UpdateThisSignalGridView.
            CellModificationModel cellModified = (CellModificationModel)sender;
            UpdateThisSignalGridView(cellModified, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }

        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // Column 0 holds the 1-based signal number, so subtracting 1 gives the list index.
            int i = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;

            // With automatic BACnet names on, the name cell is locked, and turning the option off
            // unlocks it again.
            if (mInternal.autoBacName)
            {
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = false;
            }

            // index is forbidden to change
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            // if bac object is fixed, its configuration fields are disabled
            if (mInternal._bacObjects[i].IsFixed)
            {
                // External cells are addressed by adding mInternal.columnsCount to the LON column
                // constant, so with 10 internal columns a LON constant of 3 means grid cell 13.
                // Cells are only locked here, so for non-fixed objects they keep the ReadOnly
                // state they already had.
                dataGridViewRow.Cells[mInternal.COL_BACTYPE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_UNITS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_COVINCREMENT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_DEVICE].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_SNVTNAME].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_ADDRESS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_RW].ReadOnly = true;
                // The first column after the external ones is the conversion text cell. It is
                // locked for fixed objects as well.
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.columnsCount].ReadOnly = true;
            }

            return dataGridViewRow;
        }
        #endregion

        #region DatagridviewPopulate
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            // Each row is built from the BACnet cells, then the LON cells, then the conversion
            // text and button cells, for indexes 0 to mInternal.objectsCount - 1. Both lists must
            // hold at least that many entries.
            List<DataGridViewRow> _rowsObject = new List<DataGridViewRow>();
            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    var row = new DataGridViewRow();
                    mInternal.PopulateRow(ref row, i);
                    mExternal.PopulateRow(ref row, i);
                    PopulateExtraParameters(ref row, i);

                    Color color;
                    // Disabled-device rows keep their data but are drawn in the disabled
                    // foreground colour.
                    if (!mExternal.IsEnabledDevice(mExternal._lonObjects[i]))
                        color = JalvirixColors.FORE_CELL_DISABLED;
                    else
                        color = JalvirixColors.FORE_CELL_ENABLED;

                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        // Virtual rows get the virtual background. Other rows turn white only when
                        // column 1 converts to true and keep their default background otherwise.
                        // Either way, the foreground colour is applied to every cell.
                        if (mInternal._bacObjects[i].IsVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else
                        {
                            if (Convert.ToBoolean(row.Cells[1].Value))
                            {
                                cell.Style.BackColor = Color.White;
                            }
                        }

                        cell.Style.ForeColor = color;
                    }

                    _rowsObject.Add(row);
                    // Visibility is applied after the row is added to the list, so hidden rows are
                    // still returned.
                    ApplyRowVisualization(row, i);
                }
            }
            catch (Exception ex)
            {
                // On failure no rows are returned, and the message carries the exception text
                // after the resource prefix.
                errorMessage = Resources.message_errorDataGrid + ex.Message;
                rows = null;
                return false;
            }

            rows = _rowsObject;
            errorMessage = "";
            return true;
        }

        public override List<DataGridViewRow> PopulateSummaryGridView()
        {
            // Unlike the signal grid, errors here are logged and shown in a message box, and the
            // list is emptied so the caller gets no partial result.
            Exception _e = null;
            List<DataGridViewRow> _rowsObject = new List<DataGridViewRow>();
            try
            {
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    var row = new DataGridViewRow();
                    mInternal.PopulateRow(ref row, i);
                    mExternal.PopulateRow(ref row, i);
                    // Modbus cells take the place of the conversion cells used in the signal grid.
                    mExtraMBS.PopulateExtraRow(ref row, i);

                    // Rows whose cell count does not match the three protocols' column total are
                    // left out of the summary.
                    if (row.Cells.Count == mInternal.columnsCount + mExternal.columnsCount + mExtraMBS.columnsCount)
                    {
                        // Only the white background rule is applied here: virtual rows get no
                        // special colour and no foreground colour is set.
                        foreach (DataGridViewCell cell in row.Cells)
                        {
                            if (Convert.ToBoolean(row.Cells[1].Value))
                            {
                                cell.Style.BackColor = Color.White;
                            }
                        }
                        _rowsObject.Add(row);
                    }
                }
            }
            catch (Exception ex)
            {
                _e = ex;
            }

            // _e is set only by the catch, so the message box appears only when building a row
            // threw.
            if (_e != null)
            {
                JalvirixLog.WriteError(Resources.message_errorDataGrid, _e);
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.message_errorDataGrid + _e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                _rowsObject.Clear();
            }

            return _rowsObject;
        }

        /// <summary>
        /// Adds the conversion text cell followed by its button cell. The click handler expects the
        /// text cell to sit directly to the left of the button.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            // Builds the two extra cells for signal i: a text cell that shows the conversion
            // summary and a button cell whose click opens the conversion dialog.
            DataGridViewTextButtonCell btn = new DataGridViewTextButtonCell();

            DataGridViewTextBoxCell txt = new DataGridViewTextBoxCell();

            txt.Value = "";

            // The click handler is a closure over i and this project, so it reads the protocol
            // lists as they are at click time, not as they were when the row was built.
            btn = new DataGridViewTextButtonCell
            {
                ButtonClickHandler = (o, e) =>
                {
                    // The grid is reached two parents up from the clicked control, and its first
                    // selected cell is taken as the clicked cell.
                    var parent = (((Control)o).Parent.Parent as DataGridView);
                    var cell = parent.SelectedCells[0];
                    var parentRow = cell.OwningRow;
                    // Re-reads the row from the clicked cell, because the captured i may be out of
                    // date after rows have been moved or sorted.
                    i = Convert.ToInt32(parentRow.Cells[0].Value) - 1;

                    // The text cell is fetched from parent.Rows[i], so this relies on the grid row
                    // position matching the signal number in column 0.
                    var txtCell = (parent.Rows[i].Cells[cell.ColumnIndex - 1]);

                    // Both sides' current filters and operations are wrapped into conversion
                    // objects that the dialog starts from.
                    var intConv = JalvirixConversion.GetConversionObject(
                        mInternal._bacObjects[i]
                        );

                    var exConv = JalvirixConversion.GetConversionObject(
                        mExternal._lonObjects[i]
                        );

                    // The dialog also receives the BACnet MAP tables, the current MapIndex and
                    // whether the object is multistate.
                    using (frmSelectConversion frm = new frmSelectConversion(
                        mFilters
                        , mOperations
                        , intConv
                        , exConv
                        , Internal_Protocol.BACNET
                        , External_Protocol.LON
                        , mInternal._MAPTables
                        , mInternal._bacObjects[i].MapIndex
                        , JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[i])))
                    {
                        frm.ShowDialog();
                        // Both objects are replaced only when the dialog reports saved results.
                        // Otherwise the signal and its cells stay unchanged.
                        if (frm.saveResults)
                        {
                            mInternal._bacObjects[i] =
                                JalvirixConversion.ReplaceConversions(
                                    mInternal._bacObjects[i], frm.InternalObject, frm.MAPIndex);

                            mExternal._lonObjects[i] =
                                JalvirixConversion.ReplaceConversions(
                                    mExternal._lonObjects[i], frm.ExternalObject);

                            // The summary text is shown when either side has a filter or an
                            // operation, or when a map is chosen for a multistate object.
                            // Otherwise the text is cleared and the button shows "-".
                            if ((frm.InternalObject.filterIDs.Count != 0)
                              ||
                               (frm.InternalObject.operationIDs.Count != 0)
                              ||
                               (frm.ExternalObject.filterIDs.Count != 0)
                              ||
                               (frm.ExternalObject.operationIDs.Count != 0)
                              ||
                               (frm.MAPIndex != -1
                                && JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[i])))
                            {
                                txtCell.Value = JalvirixConversion.CreateStringFromConversions(
                                                    frm.InternalObject.filterIDs,
                                                    frm.InternalObject.operationIDs,
                                                    frm.ExternalObject.filterIDs,
                                                    frm.ExternalObject.operationIDs,
                                                    frm.MAPIndex);
                                e.Text = "Enabled";
                            }
                            else
                            {
                                txtCell.Value = "";
                                e.Text = "-";
                            }

                            // The need-save event fires after any saved dialog, even when the
                            // result removed every conversion.
                            UpdateNeedSave("", e);

                        }

                    }

                    // The click is marked handled whether or not the dialog was saved.
                    e.Handled = true;
                }
            };

            // When the row is first built, any MapIndex other than -1 shows the summary, without
            // the multistate test that the click handler applies.
            if (mInternal._bacObjects[i].FilterIDs.Count != 0
                 || mInternal._bacObjects[i].OperationIDs.Count != 0
                 || mExternal._lonObjects[i].filterIDs.Count != 0
                 || mExternal._lonObjects[i].operationIDs.Count != 0
                 || mInternal._bacObjects[i].MapIndex != -1)
            {
                txt.Value = JalvirixConversion.CreateStringFromConversions(
                     mInternal._bacObjects[i].FilterIDs,
                     mInternal._bacObjects[i].OperationIDs,
                     mExternal._lonObjects[i].filterIDs,
                     mExternal._lonObjects[i].operationIDs,
                     mInternal._bacObjects[i].MapIndex);
                btn.Value = "Enabled";
            }
            else
                btn.Value = "-";

            row.Cells.Add(txt);
            row.Cells.Add(btn);

            if (mInternal._bacObjects[i].IsVirtual)
            {
                btn.ReadOnly = true;
            }
        }

        #endregion

        #region DatagridOptions

        /// <summary>
        /// Splits the grid row into its BACnet and LON halves and saves each under the signal index
        /// from column 0. For example, a column 0 value of 5 saves both halves to index 4.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tmpRow = new DataGridViewRow();
            int i = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;

            for (int j = 0; j < mInternal.GetInternalCols().Count; j++)
            {
                DataGridViewCell vCellInternal = (DataGridViewCell)oldDataRow.Cells[j].Clone();
                vCellInternal.Value = oldDataRow.Cells[j].Value;
                tmpRow.Cells.Add(vCellInternal);
            }
            // Each half is copied into its own detached row, so each SaveThisRow call receives
            // cells that start at its own first column.
            mInternal.SaveThisRow(tmpRow, i);
            tmpRow = new DataGridViewRow();

            for (int k = mInternal.GetInternalCols().Count; k < mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count; k++)
            {
                DataGridViewCell vCellExternal = (DataGridViewCell)oldDataRow.Cells[k].Clone();
                vCellExternal.Value = oldDataRow.Cells[k].Value;
                tmpRow.Cells.Add(vCellExternal);
            }
            mExternal.SaveThisRow(tmpRow, i);
        }

        /// <summary>
        /// With no selection, or an empty list, the new signal is appended. Otherwise ConfigIDs
        /// after indexRow are shifted up by one and the new signal is inserted after it, then both
        /// lists are re-sorted by ConfigID so the pairs line up again. In that case an empty row is
        /// returned.
        /// </summary>
        public override DataGridViewRow CreateNewRow(int indexRow = -1)
        {
            DataGridViewRow row = new DataGridViewRow();
            // new empty objects
            if (indexRow == -1 || mInternal._bacObjects.Count == 0)
            {
                // add default BACnet and LON objects
                mInternal.CreateBacNetObject(
                    "",
                    BacnetType.AV,
                    false,
                    95,
                    255,
                    -1,
                    -1,
                    mInternal._bacObjects.Count,
                    mInternal._bacObjects.Count,
                    false,
                    false);
                // Each protocol's objectsCount is incremented right after its create call, here
                // and everywhere else in this class that adds objects.
                mInternal.objectsCount++;
                // The LON object gets the LON list count as its ConfigID and ExternalID, which
                // equals the BACnet count while the lists are aligned, so the new pair sits at the
                // end of both lists.
                mExternal.CreateLONObject(
                    mExternal._lonObjects.Count,
                    mExternal._lonObjects.Count);
                mExternal.objectsCount++;

                //populate the datagrid view with the default object (the blank table)
                row = new DataGridViewRow();
                // The new signal's row is built from the last index, with the same three parts as
                // in PopulateSignalsGridView.
                mInternal.PopulateRow(ref row, mInternal.objectsCount - 1);
                mExternal.PopulateRow(ref row, mExternal.objectsCount - 1);
                PopulateExtraParameters(ref row, mInternal.objectsCount - 1);
            }
            else //create row based on the selected
            {
                // ConfigIDs are shifted before the new objects are created, so the new ConfigID is
                // free. For example, if the selected row has ConfigID 3, the existing 4 and 5
                // become 5 and 6, and the new pair gets 4.
                mInternal.IncrementIdxConfig(indexRow, 1);
                mExternal.IncrementIdxConfig(indexRow, 1);
                // add default BACnet and LON objects
                var nextCfgIdx = mInternal._bacObjects[indexRow].ConfigID + 1;
                mInternal.CreateBacNetObject(
                    "",
                    BacnetType.AV,
                    false,
                    95,
                    255,
                    -1,
                    -1,
                    nextCfgIdx,
                    nextCfgIdx,
                    false,
                    false);
                mInternal.objectsCount++;

                mExternal.CreateLONObject(
                    nextCfgIdx,
                    nextCfgIdx);
                mExternal.objectsCount++;

                // Both lists are re-sorted by ConfigID, so the new pair moves into place and index
                // i again refers to the same signal in both lists.
                mInternal._bacObjects =
                mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();

                mExternal._lonObjects =
                    mExternal._lonObjects.OrderBy(o => o.configID).ToList();

                // In this branch an empty row is returned: the objects exist in the lists, but no
                // cells are built for them.
                row = new DataGridViewRow();
            }

            return row;
        }

        /// <summary>
        /// Inserts count signals after indexRow. For example, with indexRow ConfigID 4 and count 3,
        /// later ConfigIDs move up by 3 and the new signals get 5, 6 and 7. Nothing is done when
        /// indexRow is -1.
        /// </summary>
        public override void CreateRows(int count, int indexRow = -1)
        {
            if (indexRow != -1) //create row based on the selected
            {
                mInternal.IncrementIdxConfig(indexRow, count);
                mExternal.IncrementIdxConfig(indexRow, count);

                // add default BACnet and LON objects
                var nextCfgIdx = mInternal._bacObjects[indexRow].ConfigID + 1;

                // Creates one pair for each ConfigID from nextCfgIdx up to nextCfgIdx + count - 1.
                // Each pair is appended at the end until the sort below moves it.
                for (int i = nextCfgIdx; i < nextCfgIdx + count; i++)
                {
                    mInternal.CreateBacNetObject(
                     "",
                     BacnetType.AV,
                     false,
                     95,
                     255,
                     -1,
                     -1,
                     i,
                     i,
                     false,
                     false);
                    mInternal.objectsCount++;

                    mExternal.CreateLONObject(
                        i,
                        i);
                    mExternal.objectsCount++;
                }
                mInternal._bacObjects =
    mInternal._bacObjects.OrderBy(x => x.ConfigID).ToList();

                mExternal._lonObjects =
                    mExternal._lonObjects.OrderBy(o => o.configID).ToList();
            }
        }
        /// <summary>
        /// Removes the pair at index and renumbers ConfigID and ExternalID to 0..n-1, so every
        /// later index shifts down by one. Callers deleting several rows must go from the highest
        /// index down.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // Both lists lose the same index, so the pairs stay aligned.
            mInternal._bacObjects.RemoveAt(index);
            mExternal._lonObjects.RemoveAt(index);

            this.mInternal.objectsCount = mInternal._bacObjects.Count;
            this.mExternal.objectsCount = mExternal._lonObjects.Count;

            // ExternalID is reset to the new position as well, so after a delete it always equals
            // ConfigID.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject tmpBacnet = new BACNetSrvObject(mInternal._bacObjects[i])
                {
                    ConfigID = (short)i,
                    ExternalID = (short)i
                };
                mInternal._bacObjects[i] = tmpBacnet;
            }

            for (int i = 0; i < mExternal._lonObjects.Count; i++)
            {
                LonObject tmpLon = new LonObject(mExternal._lonObjects[i])
                {
                    configID = (short)i,
                    externalID = (short)i
                };
                mExternal._lonObjects[i] = tmpLon;
            }
        }

        public override bool IsRemovableRow(int index)
        {
            // Fixed BACnet objects cannot be removed, and every other signal can.
            if (mInternal._bacObjects[index].IsFixed) return false;
            else return true;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._bacObjects[index].IsVirtual) return true;
            return false;
        }

        public override Color GetRowForeColor(int objectIndex)
        {
            // Uses the same colour choice as PopulateSignalsGridView: the LON object's device
            // decides whether the row looks enabled.
            if (!mExternal.IsEnabledDevice(mExternal._lonObjects[objectIndex]))
                return JalvirixColors.FORE_CELL_DISABLED;
            else
                return JalvirixColors.FORE_CELL_ENABLED;
        }

        public override int ModifyObjectsPosition(int index, SignalsMove move)
        {
            // A move always shifts by one row, so 1 is always returned.
            MoveRowByOne(index, move);
            return 1;
        }

        private void MoveRowByOne(int index, SignalsMove move)
        {
            // Both protocols move the same index in the same direction, which keeps the pairs
            // aligned.
            mInternal.MoveRowByOne(index, move);
            mExternal.MoveRowByOne(index, move);
        }

        #endregion

        #region Check Project

        /// <summary>
        /// Checks run in this order: at least one signal, general parameters, licence, then
        /// per-object checks. The first failure decides the error kind. firstError is a ConfigID,
        /// or -1 when every object passes.
        /// </summary>
        public override bool CheckProject(ref int firstError, bool isDHCP, out ErrorCheckProject error, out string errorMessage)
        {
            errorMessage = "";
            // check if there is at least one active signal
            if (!mInternal.CheckMinimumObjectEnabled())
            {
                error = ErrorCheckProject.NO_SIGNALS;
                return false;
            }

            // general params checks
            if (!mInternal.CheckBacNetParams(isDHCP))
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking BACnet parameters";
                return false;
            }

            // LON parameters are checked after the BACnet ones, so a project that fails both
            // reports the BACnet message.
            if (!mExternal.CheckLONParams())
            {
                error = ErrorCheckProject.GENERAL;
                errorMessage = "Error checking LON parameters";
                return false;
            }

            // CheckLicense leaves _enabledBacObjects filled with the objects it counted, and
            // PreXBLActions replaces that list when it starts.
            if (!CheckLicense())
            {
                error = ErrorCheckProject.LICENSE;
                // The message ends with the BACnet limit. For example, a limit of 250 appends
                // "250".
                errorMessage = Resources.error_maxObjects + mInternal.maxObjects;
                return false;
            }

            // CheckObjects returns "0" when every object passes, so errorMessage is "0" on
            // success.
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

        public override void UpdateConversionIndexes()
        {
            // Covers every signal, enabled or not. For example, with three filters defined, a
            // FilterID whose ConversionIndex is 3 is removed and one with 2 is kept.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject internalObj =
                    new BACNetSrvObject(mInternal._bacObjects[i]);
                
                // Runs backwards so that RemoveAt does not shift entries still to be checked.
                // Entries that point past the end of the current filter or operation list are
                // dropped.
                for(int j = internalObj.FilterIDs.Count; j > 0 ; j--)
                {
                    if(internalObj.FilterIDs[j-1].ConversionIndex > mFilters.Count - 1)
                    {
                        internalObj.FilterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = internalObj.OperationIDs.Count; j > 0 ; j--)
                {
                    if (internalObj.OperationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        internalObj.OperationIDs.RemoveAt(j - 1);
                    }
                }

                mInternal._bacObjects[i] = internalObj;
            }

            for (int i = 0; i < mExternal._lonObjects.Count; i++)
            {
                LonObject externalObj =
                    new LonObject(mExternal._lonObjects[i]);
                for (int j = externalObj.filterIDs.Count; j > 0; j--)
                {
                    if (externalObj.filterIDs[j - 1].ConversionIndex > mFilters.Count - 1)
                    {
                        externalObj.filterIDs.RemoveAt(j-1);
                    }
                }

                for (int j = externalObj.operationIDs.Count; j > 0; j--)
                {
                    if (externalObj.operationIDs[j - 1].ConversionIndex > mOperations.Count - 1)
                    {
                        externalObj.operationIDs.RemoveAt(j - 1);
                    }
                }


                mExternal._lonObjects[i] = externalObj;
            }
        }

        #endregion

        #region internalform

        public override Form LoadInternalForm()
        {
            // GetInternalForm comes from the base project. The result is cast to the BACnet form,
            // wired to this project's handlers and set up to be embedded as a docked child control
            // rather than a top-level window.
            frmInternalBacnet _form = (frmInternalBacnet)GetInternalForm();

            _form.UpdateInfo += this.UpdateInfoInternal;
            _form.ManageMultistateValues += this.ManageMultistateValues;
            _form.ManageBinaryValues += this.ManageBinaryValues;
            _form.ManageNotificationClass += this.ManageNotificationClass;
            _form.ManageCalendars += this.ManageCalendars;
            _form.ManageSchedulers += this.ManageSchedulers;
            _form.ManageTrendLogs += this.ManageTrendLogs;
            _form.ShowObjectsInfo += this.ShowObjectsInfo;
            

            _form.TopLevel = false;
            _form.AutoScroll = true;
            _form.Dock = DockStyle.Fill;

            return _form;
        }
        #endregion

        #region external form

        public override Form LoadExternalForm()
        {
            // Uses the same embedding as the internal form. Device add, clone, modify and remove,
            // XIF import and UNVT management all come back into the handlers below.
            frmExternalLon _form = (frmExternalLon)GetExternalForm();

            _form.UpdateInfo += this.UpdateInfoExternal;
            _form.ModifyDevice += this.ModifyDevice;
            _form.RemoveDevice += this.RemoveDevice;
            _form.AddDevice += this.AddDevice;
            _form.CloneDevice += this.CloneDevice;
            _form.StopUpdate += this.StopUpdate;
            _form.AddXIFFile += this.AddXIFFile;
            _form.ManageUNVT += this.ManageUNVT;

            _form.TopLevel = false;
            _form.AutoScroll = true;
            _form.Dock = DockStyle.Fill;

            return _form;
        }

        #endregion

        #region Extra Protocols Form

        public override Form LoadExtraMBSForm()
        {
            // The Modbus form is taken from mExtraMBS and embedded in the same way, and
            // ApplyExtraOptions receives 1 and the current FormatExtra.
            frmInternalMBS _form = (frmInternalMBS)GetExtraForm();

            _form.UpdateInfo += this.UpdateInfoExtraMBS;
            _form.ViewSummary += this.ViewMBSSummary;


            _form.TopLevel = false;
            _form.AutoScroll = true;
            _form.Dock = DockStyle.Fill;
            _form.ApplyExtraOptions(1, mExtraMBS.FormatExtra);

            return _form;
        }

        private Form GetExtraForm()
        {
            return mExtraMBS.GetMyForm();
        }

        #endregion

        #region More auxiliar methods

        /// <summary>
        /// Returns "0" on success, otherwise a message, with firstError set to the ConfigID that
        /// failed. Only Active objects on enabled devices are checked.
        /// </summary>
        private string CheckObjects(ref int firstError)
        {
            List<BACNetSrvObject> enabledBACObj
                = new List<BACNetSrvObject>();
            List<LonObject> enabledLONObj
                = new List<LonObject>();

            // The two lists are filled in step, so enabledLONObj[i] is the partner of
            // enabledBACObj[i] in every check below.
            for(int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].Active 
                    && mExternal.IsEnabledDevice(mExternal._lonObjects[i]))
                {
                    enabledBACObj.Add(mInternal._bacObjects[i]);
                    enabledLONObj.Add(mExternal._lonObjects[i]);
                }
            }

            // Skip(1) keeps the second and later members of each name group. For example, the
            // names A, B, A yield the second A, whose ConfigID becomes firstError.
            var groups = enabledBACObj.GroupBy(s => s.Name)
                .SelectMany(grp => grp.Skip(1));

            if (groups.Any())
            {
                // With automatic names, a repeated Name is an error only when the Prefix is also
                // repeated.
                if (mInternal.autoBacName)
                {
                    var prefixGroups = enabledBACObj.GroupBy(s => new { s.Name, s.Prefix })
                        .SelectMany(grp => grp.Skip(1));
                    if (prefixGroups.Any())
                    {
                        firstError = prefixGroups.ElementAt(0).ConfigID;
                        return "Duplicated BAC name";
                    }
                }
                else
                {
                    firstError = groups.ElementAt(0).ConfigID;
                    return "Duplicated BAC name";
                }

            }
            
            
            // Skip(1).Take(1) yields one repeat for each duplicated ObjectID, and the first such
            // repeat is reported. For example, the ObjectIDs 5, 7, 5, 5 report the second 5.
            groups = enabledBACObj.GroupBy(s => s.ObjectID)
                .SelectMany(grp => grp.Skip(1).Take(1));

            if (groups.Any())
            {
                firstError = groups.ElementAt(0).ConfigID;
                return "Duplicated ObjectId";
            }
            
            // On one device, a single address may not be used with different SNVT numbers.
            foreach (var obj in enabledLONObj)
            {
                // Each object is compared against every other enabled LON object. For example, two
                // objects on device 2 at address 7 with SNVT numbers 3 and 4 fail, and firstError
                // is the contradicting object found for the earliest object in the list.
                var contradictory = enabledLONObj.FindIndex(x =>
                    x.deviceIndex == obj.deviceIndex &&
                    x.address == obj.address &&
                    x.snvtNumber != obj.snvtNumber &&
                    x.configID != obj.configID);

                if (contradictory != -1)
                {
                    firstError = enabledLONObj[contradictory].configID;
                    return "Device Index can only contain a unique SNVT";
                }
            }

            try
            {
                for (int i = 0; i < enabledBACObj.Count; i++)
                {
                    // Each protocol check returns "0" to pass and may set firstError itself when
                    // it fails.
                    string result = mInternal.CheckProjectObjects(enabledBACObj[i], ref firstError);

                    if (result != "0")
                        return result;

                    if (!enabledBACObj[i].IsVirtual)
                    {
                        result = mExternal.CheckProjectObjects(enabledLONObj[i], ref firstError);
                        if (result != "0")
                            return result;
                    }

                    // Outputs need write-only LON objects and inputs need read-only ones. Virtual
                    // objects skip the LON checks but not these two.
                    if (JalvirixBACnet.ObjectIsOutput(enabledBACObj[i])
                        && enabledLONObj[i].rwMode != LonReadWriteMode.WRITE)
                    {
                        firstError = enabledBACObj[i].ConfigID;
                        return "Output BACnet object must be related to a Write-Only LON object";
                    }

                    if (JalvirixBACnet.ObjectIsInput(enabledBACObj[i])
                        && enabledLONObj[i].rwMode != LonReadWriteMode.READ)
                    {
                        firstError = enabledBACObj[i].ConfigID;
                        return "Input BACnet object must be related to a Read-Only LON object";
                    }
                }

                return "0";
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("CheckObjects", ex);
                // Any exception during the per-object checks reports the first enabled object as
                // the error.
                firstError = enabledBACObj[0].ConfigID;
                return "Unable to generate enabled objects collection. Please, check indexes are properly ordered.";
            }
        }

        /// <summary>
        /// Fills the enabled lists only to count them against maxObjects, where -1 means no limit.
        /// The LON list is emptied again when the check passes.
        /// </summary>
        private bool CheckLicense()
        {
            // Both enabled lists are replaced, so anything left from an earlier build is discarded
            // before counting.
            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            mExternal._enabledLonObjects = new List<LonObject>();
            
            for(int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].Active 
                    && EnabledLONDevice(mExternal._lonObjects[i].deviceIndex))
                {
                    BACNetSrvObject newObj =
                        new BACNetSrvObject(mInternal._bacObjects[i]);
                    newObj.ExternalID = (short)mInternal._enabledBacObjects.Count;
                    mInternal._enabledBacObjects.Add(newObj);
                    // The LON object is added without copying, because this list is only counted
                    // and then cleared.
                    mExternal._enabledLonObjects.Add(mExternal._lonObjects[i]);
                }
            }

            // Only the BACnet limit is tested for -1, since the licence methods always set both
            // limits together. For example, with a limit of 250, 251 qualifying signals fail the
            // check.
            if (mInternal.maxObjects != -1)
            {
                if (mInternal._enabledBacObjects.Count > mInternal.maxObjects
                    || mExternal._enabledLonObjects.Count > mExternal.maxObjects)
                {
                    return false; 
                }
            }

            // The BACnet enabled list is left filled, unlike the LON one.
            mExternal._enabledLonObjects.Clear();

            return true;
        }

        #endregion

        #region COV
        public override void ParseChangeOfValue(string line, ref int id, ref double value, int idProtocol, ref int optParam)
        {
            // optParam is only passed to the BACnet parser, so on the LON path it keeps the value
            // the caller set.
            try
            {
                // Removes up to two trailing line-end characters, so lines ending in CRLF or LFCR
                // are handled.
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);
                if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);

                // A leading "0" sends the line to the BACnet side and anything else to the LON
                // side. On failure, id and value are set to -1.
                if (line.StartsWith("0"))
                    mInternal.ParseInternalChangeOfValue(line, ref value, ref id, ref optParam);
                else // "1"
                    mExternal.ParseExternalChangeOfValue(line, ref value, ref id);
            }
            catch (Exception _ex)
            {
                JalvirixLog.WriteError("ParseChangeOfValue", _ex);
                id = -1;
                value = -1;
            }

        }
        #endregion

        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            // priority only reaches the BACnet line. On any exception the failure is logged and an
            // empty line is returned.
            string updateLine = "";
            try
            {
                // Column 2 is the BACnet value column. Any other column is treated as LON.
                if (columnIndex == 2)//internal
                    updateLine = mInternal.CreateInternalUpdateValueLine(value, id, priority);
                else
                    updateLine = mExternal.CreateExternalUpdateValueLine(value, id);

                return updateLine;
            }
            catch (Exception _ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + _ex.Message);
                return "";
            }
        }

        public override string CreateAskValueLine(int columnIndex, int objConfigID)
        {
            try
            {

                string askLine = "";
                if (columnIndex == 2)//internal
                    askLine = mInternal.CreateInternalAskValueLine(objConfigID);
                else
                    askLine = mExternal.CreateExternalAskValueLine(objConfigID);

                return askLine;

            }
            catch (Exception _ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + _ex.Message);
                return "";
            }
        }

        public override string[] CreateAskValueLines(int objConfigID)
        {
            try
            {
                // The BACnet request comes first and the LON request second. If either builder
                // throws, both strings are returned empty.
                return new string[] { mInternal.CreateInternalAskValueLine(objConfigID),
                    mExternal.CreateExternalAskValueLine(objConfigID) };

            }
            catch (Exception _ex)
            {
                string[] res = { "","" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + _ex.Message);
                return res;
            }
        }
        #region Import / Export Excel

        /// <summary>
        /// Copies both lists first, so a failed import puts the project back as it was. When
        /// addSignals is true the rows are appended, otherwise they replace the signals.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {

            // ToList builds a separate list, so clearing or appending to the working lists below
            // leaves the backups intact.
            mInternal._bacObjectsForRestore = new List<BACNetSrvObject>();
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();

            mExternal._lonObjectsForRestore = new List<LonObject>();
            mExternal._lonObjectsForRestore = mExternal._lonObjects.ToList();

            // errorRow stays -1 only if the failure happens before the first row is read.
            bool disabledObject = false;
            int errorRow = -1;
            try
            {
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // errorRow is set before any cell is read, so a failure on this row
                        // reports it. A null address cell makes ToString throw, which leads to the
                        // restore path.
                        errorRow = i;

                        // a "-" address marks a disabled object
                        if (dgv_excel.Rows[i]
                            .Cells[mInternal.columnsCount + mExternal.COL_ADDRESS]
                            .Value.ToString() == "-")
                        {
                            disabledObject = true;
                        }
                        else
                            disabledObject = false;

                        // The second argument is 0 for the BACnet half and mInternal.columnsCount
                        // for the LON half, and the third is the protocol's current objectsCount.
                        BACNetSrvObject obj =
                            mInternal.ExtractObjectInfoFromRow(
                                dgv_excel.Rows[i],
                                0,
                                mInternal.objectsCount,
                                disabledObject);

                        mInternal._bacObjects.Add(obj);
                        mInternal.objectsCount++;
                        LonObject objext =
                            mExternal.ExtractObjectInfoFromRow(
                                dgv_excel.Rows[i],
                                mInternal.columnsCount,
                                mExternal.objectsCount,
                                disabledObject);

                        mExternal._lonObjects.Add(objext);
                        mExternal.objectsCount += 1;
                    }
                }
                else
                {
                    // Replace mode empties both lists and resets both counts first, so the
                    // imported rows start again from 0.
                    mInternal._bacObjects.Clear();
                    mExternal._lonObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // The reported row is 1-based in this branch but 0-based in the append
                        // branch.
                        errorRow = i + 1;
                        // a "-" address marks a disabled object
                        if (dgv_excel.Rows[i]
                            .Cells[mInternal.columnsCount + mExternal.COL_ADDRESS]
                            .Value.ToString() == "-")
                        {
                            disabledObject = true;
                        }
                        else
                            disabledObject = false;

                        BACNetSrvObject obj =
                            mInternal.ExtractObjectInfoFromRow(
                                dgv_excel.Rows[i],
                                0,
                                mInternal.objectsCount,
                                disabledObject);

                        mInternal._bacObjects.Add(obj);
                        mInternal.objectsCount++;
                        LonObject objext =
                            mExternal.ExtractObjectInfoFromRow(
                                dgv_excel.Rows[i],
                                mInternal.columnsCount,
                                mExternal.objectsCount,
                                disabledObject);

                        mExternal._lonObjects.Add(objext);
                        mExternal.objectsCount += 1;
                    }
                }

                // The counts are resynchronised from the lists before the grid is refreshed.
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._lonObjects.Count;

                UpdateSignalsGridView("", new EventArgs());

                // clean restore lists
                mInternal._bacObjectsForRestore.Clear();

                mExternal._lonObjectsForRestore.Clear();

            }
            catch (Exception _ex)
            {
                JalvirixLog.WriteError("PopulateProjectFromDataGridView", _ex);
                if (errorRow == -1)
                {
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + errorRow, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                // The backups are copied again with ToList before they are cleared, so the
                // restored lists are not the list instances being emptied.
                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();
                mExternal._lonObjects = mExternal._lonObjectsForRestore.ToList();

                this.mInternal.objectsCount = mInternal._bacObjects.Count;
                this.mExternal.objectsCount = mExternal._lonObjectsForRestore.Count;

                mInternal._bacObjectsForRestore.Clear();
                mExternal._lonObjectsForRestore.Clear();
            }
        }


        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            // Starts as OK and is then replaced by the internal check's result.
            RowValidation result = RowValidation.OK;
            DataGridViewRow DGVR = new DataGridViewRow();

            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {
                DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                cell.Value = row.Cells[i].Value;
                DGVR.Cells.Add(cell);
                cell.ReadOnly = false;
            }

            int ignore = 0;

            result = mInternal.CheckThisExcelRow(DGVR, out errorMessage, out ignore);

            // An ERROR from the BACnet half is returned at once with its message, and the LON and
            // conversion checks are skipped.
            if (result != RowValidation.ERROR)
            {
                string errAux = errorMessage;

                DGVR = new DataGridViewRow();

                for (var i = mInternal.GetInternalCols().Count; i < mExternal.GetExternalCols().Count + mInternal.GetInternalCols().Count; i++)
                {
                    DataGridViewCell cell = (DataGridViewCell)row.Cells[i].Clone();
                    cell.Value = row.Cells[i].Value;
                    DGVR.Cells.Add(cell);
                    cell.ReadOnly = false;
                }

                int ignore1 = 0;
                var auxresult = mExternal.CheckThisExcelRow(DGVR, out errorMessage, out ignore1);

                // RowValidation values are compared by order, so the most severe result among the
                // internal, external and conversion checks is returned. The internal message is
                // kept unless the external result is worse.
                if (auxresult > result)
                {
                    return auxresult;
                }

                errorMessage = errAux;

                // The conversion check reads the whole row rather than a split half, together with
                // the BACnet MAP tables.
                RowValidation auxRowVal= CheckConversionRowIntegrity(row, mInternal._MAPTables);

                if (auxRowVal > auxresult)
                    return auxRowVal;
            }

            return result;
        }

        #endregion

        #region Tab Signals Specific Handlers

        public override List<int> GetListVisibleCols()
        {
            var visibleCols = new List<int>();
            int lastIndex = 0;

            // lastIndex tells each protocol where its columns start in the grid. For example, with
            // 10 internal columns the LON columns are reported from 10 on.
            mInternal.GetVisibleColumns(visibleCols, lastIndex);
            lastIndex += mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleCols, lastIndex);

            return visibleCols; 
        }



        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> list = new List<DataGridViewColumn>();
            // Conversion headers are added only when the base project's ConversionsEnabled returns
            // true.
            if (ConversionsEnabled())
                list.AddRange(JalvirixConversion.GetColumnHeaders());

            return list;
        }

        public override List<DataGridViewColumn> GetExtraColumnHeaders()
        {
            // The extra columns are the Modbus object's own columns.
            return mExtraMBS.GetInternalCols();
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            // Each loader casts the control to its protocol's form type, so passing another type
            // of form throws InvalidCastException.
            mInternal.LoadFormOptions((Form)_form);
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalLon frm = (frmExternalLon)_form;

            mExternal.LoadFormOptions(frm);
        }

        public override void LoadExtraConfigOptions(Control _form)
        {
            frmInternalMBS frm = (frmInternalMBS)_form;

            mExtraMBS.LoadFormOptions(frm);
        }

        public override string GetExtraTabName()
        {
            return "MBS";
        }


        /// <summary>
        /// Checks if a register can be modified
        /// </summary>
        /// <param name="index">Register index</param>
        /// <returns></returns>
        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        /// <summary>
        /// Checks if a register can be modified
        /// </summary>
        /// <param name="index">Register index</param>
        /// <returns></returns>
        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // Specific BACnet AutoName
            control.AutoBacNameEnabledChanged += UpdateAutoBacName;
            // The checkbox is set from the current autoBacName after the handlers are attached.
            control.AutoEnumBacInstance += this.AutoEnumBacInstance;
            ((CheckBox)control.cb_autoBacName).Checked = mInternal.autoBacName;

            // LON AutoNumber Click
            control.AutoEnumRegister += this.AutoEnumRegister;

            return control;
        }

        public override bool RowModificationPostActions(out string changeMessage, Signals_Tab_Utils control = null)
        {
            changeMessage = "";
            // Names are regenerated first, then trend logs and then schedules are checked against
            // the signals. If the trend logs change, the method returns before the schedules are
            // checked, and changeMessage names whichever one changed.
            if (mInternal.autoBacName)
                mInternal.UpdateBacName(true);

            if (mInternal._trendLogs.Count > 0 && mInternal.UpdateTrendLogsConfig(mInternal._trendLogs, mInternal._bacObjects))
            {
                changeMessage = QuameTix.Protocols.BAC.Internal.Resources.message_trendLogsModified;
                return true;
            }

            if (mInternal._schedules.Count > 0 && mInternal.UpdateSchedulesConfig(mInternal._schedules, mInternal._bacObjects))
            {
                changeMessage = QuameTix.Protocols.BAC.Internal.Resources.message_schedulesModified;
                return true;
            }

            return false;
        }

        public void AutoEnumBacInstance(object sender, EventArgs e)
        {
            // The sender carries the start value and the step, and need-save is raised whatever
            // the enumeration changed.
            AutoEnumStruct autoEnum = (AutoEnumStruct)sender;
            mInternal.AutoEnumBACInstance(autoEnum.StartIndex, autoEnum.Increment);
            UpdateNeedSave(sender, e);
        }

        public void AutoEnumRegister(object sender, MyEventArgs e)
        {
            AutoEnumStruct autoEnum = (AutoEnumStruct)sender;
            // Args[0] holds the selected grid cells, and mInternal.columnsCount tells
            // AutoEnumRegisters where the LON columns begin. Need-save is raised only when it
            // reports success.
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            if (!mExternal.AutoEnumRegisters(autoEnum.StartIndex, autoEnum.Increment, selectedCells, mInternal.columnsCount))
                return;

            UpdateNeedSave(sender, e);
        }

        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow)
        {
            // Swaps the number shown in column 0 and in the first external column, the LON index
            // column, between the two rows.
            int thisIndex = Convert.ToInt32(thisRow.Cells[0].Value);
            thisRow.Cells[0].Value = nextRow.Cells[0].Value;
            thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
            nextRow.Cells[0].Value = thisIndex.ToString();
            nextRow.Cells[mInternal.columnsCount].Value = thisIndex.ToString();
        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allowed = true;
            // Column ranges: an index below the internal count asks BACnet, the next range asks
            // LON with the grid index, and any later column, such as the conversion cells, is
            // allowed.
            if (columnIndex < mInternal.columnsCount)
                allowed = mInternal.CheckColumnMultiselect(columnIndex);
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
                allowed = mExternal.CheckColumnMultiselect(columnIndex);

            return allowed;
        }

        public override bool IsEnabledObject(int objectID)
        {
            // objectID is used as a position in _lonObjects.
            if (mExternal.IsEnabledDevice(mExternal._lonObjects[objectID])) return true;
            return false;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the BACnet side checks values here.
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex)) return false;
            return true;
        }

        #endregion

        #region internal form methods

        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            bool needSave = false, fullSignalsUpdate = false;
            // The BACnet object decides both flags, and this handler only raises the matching
            // events.
            mInternal.UpdateInfoInternal(sender, e, ref needSave, ref fullSignalsUpdate);
            if (needSave)
                UpdateNeedSave(sender, e);

            if (fullSignalsUpdate)
                UpdateSignalsGridView("", e);
        }

        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            // The sender must be the checkbox. Names are regenerated with the new state, and
            // need-save is always raised.
            CheckBox tmpChk = (CheckBox)sender;
            mInternal.autoBacName = tmpChk.Checked;
            if (tmpChk.Checked)
                mInternal.UpdateBacName(true);
            else
                mInternal.UpdateBacName(false);

            UpdateNeedSave(sender, e);
        }

        private void ManageMultistateValues(object sender, EventArgs e)
        {
            mInternal.ManageMultistateValues();
        }

        private void ManageBinaryValues(object sender, EventArgs e)
        {
            mInternal.ManageBinaryValues();
        }

        private void ManageNotificationClass(object sender, EventArgs e)
        {
            mInternal.ManageNotificationClass();
        }

        private void ManageCalendars(object sender, EventArgs e)
        {
            mInternal.ManageCalendars();
        }

        private void ManageSchedulers(object sender, EventArgs e)
        {
            mInternal.ManageSchedules();
        }

        private void ManageTrendLogs(object sender, EventArgs e)
        {
            mInternal.ManageTrendLogs();
        }
        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            // Opens a modal information window over the BACnet object, centred on its parent.
            using (frmObjectsInfo frmInfo =
                   new frmObjectsInfo(this.mInternal))
            {
                frmInfo.StartPosition = FormStartPosition.CenterParent;
                frmInfo.ShowDialog();
            }
        }
        #endregion

        #region external form methods
        private void UpdateInfoExternal(object sender, EventArgs e)
        {
            Control tmpCtrl = (Control)sender;
            bool needSave = false;
            // Dispatches on the control's Name. Each case compares the new value with the stored
            // one, sets need-save only when they differ, and then stores it, so sending the same
            // value again raises nothing. Names not listed are ignored.
            switch (tmpCtrl.Name)
            {
                case "tb_domain":
                    // The domain text is converted to bytes and compared element by element.
                    if (!mExternal.domain.SequenceEqual(TypeUtils.StringToByteArray(tmpCtrl.Text)))
                    {
                        needSave = true;
                    }
                    mExternal.domain = TypeUtils.StringToByteArray(tmpCtrl.Text);
                    break;
                case "nb_subnet":
                    var numSnb = (NumericUpDown)tmpCtrl;
                    if (mExternal.subnet != (int)numSnb.Value)
                    {
                        needSave = true;
                    }
                    mExternal.subnet = (int)numSnb.Value;
                    break;
                case "nb_pollPeriod":
                    var numPP = (NumericUpDown)tmpCtrl;
                    if (mExternal.pollPeriod != (int)numPP.Value)
                    {
                        needSave = true;
                    }
                    mExternal.pollPeriod = (int)numPP.Value;
                    break;
                case "cb_domainLength":
                    var cmbDL = (ComboBox)tmpCtrl;
                    // Convert.ToInt32 throws if the combo text is not a number, and nothing in
                    // this handler catches it.
                    if (mExternal.lenghtDomain != Convert.ToInt32(cmbDL.Text))
                    {
                        needSave = true;
                    }
                    mExternal.lenghtDomain = Convert.ToInt32(cmbDL.Text);
                    break;
                case "nb_node":
                    var numND = (NumericUpDown)tmpCtrl;
                    if (mExternal.lonNode != (int)numND.Value)
                    {
                        needSave = true;
                    }
                    mExternal.lonNode = (int)numND.Value;
                    break;
                case "rb_typeNeuronID":
                    var rbNeuron = (RadioButton)tmpCtrl;
                    // The two radio buttons set the same field. Neuron ID gives 0 when checked and
                    // subnet gives 1 when checked, so each handler writes the same value.
                    if (mExternal.addressingMode != (LonAddressing)Convert.ToInt32(!rbNeuron.Checked))
                    {
                        needSave = true;
                    }
                    mExternal.addressingMode = (LonAddressing)Convert.ToInt32(!rbNeuron.Checked);
                    break;
                case "rb_typeSubnet":
                    var rbSubnet = (RadioButton)tmpCtrl;
                    if (mExternal.addressingMode != (LonAddressing)Convert.ToInt32(rbSubnet.Checked))
                    {
                        needSave = true;
                    }
                    mExternal.addressingMode = (LonAddressing)Convert.ToInt32(rbSubnet.Checked);
                    break;
                default:
                    break;
            }

            if (needSave)
                UpdateNeedSave(sender, e);
        }

        #endregion

        #region MBS Extra Form methods

        private void UpdateInfoExtraMBS(object sender, EventArgs e)
        {
            // Follows the same compare, store and flag pattern as the LON handler, keyed on the
            // Modbus form's control names.
            Control tmpCtrl = (Control)sender;
            bool needSave = false;
            switch (tmpCtrl.Name)
            {
                #region Serial controls
                case "cb_byteOrder":
                    var cb_bo = (ComboBox)tmpCtrl;
                    // Byte order, media and connection type are stored as the combo's
                    // SelectedIndex cast to short, while baud rate, data bits and stop bits are
                    // parsed from the displayed text.
                    if (mExtraMBS.ByteOrder != (short) cb_bo.SelectedIndex)
                    {
                        needSave = true;
                    }
                    mExtraMBS.ByteOrder = (short) cb_bo.SelectedIndex;
                    break;
                case "cb_media":
                    var cb_media = (ComboBox)tmpCtrl;
                    if (mExtraMBS.Media != (short)cb_media.SelectedIndex)
                    {
                        needSave = true;
                    }
                    mExtraMBS.Media = (short)cb_media.SelectedIndex;
                    break;
                case "cb_conType":
                    var cb_ct = (ComboBox)tmpCtrl;
                    if (mExtraMBS.ConnectionType != (short)cb_ct.SelectedIndex)
                    {
                        needSave = true;
                    }
                    mExtraMBS.ConnectionType = (short)cb_ct.SelectedIndex;
                    break;
                case "cb_baudrate":
                    var cb_baud = (ComboBox)tmpCtrl;
                    if (mExtraMBS.BaudRate != Convert.ToInt32(cb_baud.Text))
                    {
                        needSave = true;
                    }
                    mExtraMBS.BaudRate = Convert.ToInt32(cb_baud.Text);
                    break;
                case "cb_dataBits":
                    var cb_databits = (ComboBox)tmpCtrl;
                    if (mExtraMBS.DataBits != Convert.ToInt32(cb_databits.Text))
                    {
                        needSave = true;
                    }
                    mExtraMBS.DataBits = Convert.ToInt32(cb_databits.Text);
                    break;
                case "cb_parity":
                    var cb_parity = (ComboBox)tmpCtrl;
                    if (mExtraMBS.Parity != cb_parity.SelectedIndex)
                    {
                        needSave = true;
                    }
                    mExtraMBS.Parity = cb_parity.SelectedIndex;
                    break;
                case "cb_stopBits":
                    var cb_pb = (ComboBox)tmpCtrl;
                    if (mExtraMBS.StopBits != Convert.ToInt32(cb_pb.Text))
                    {
                        needSave = true;
                    }
                    mExtraMBS.StopBits = Convert.ToInt32(cb_pb.Text);
                    break;
                case "cb_dataType":
                    var cb_datatype = (ComboBox)tmpCtrl;
                    // Preset serial frames: 0 is 8N1, 1 is 8E1, 2 is 8O1 and 3 is 8N2. Parity
                    // codes are 0 none, 1 odd and 2 even. Any choice marks the project as needing
                    // a save.
                    if (cb_datatype.SelectedIndex == 0)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 1;
                        mExtraMBS.Parity = 0;//none
                    }
                    else if (cb_datatype.SelectedIndex == 1)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 1;
                        mExtraMBS.Parity = 2;//even
                    }
                    else if (cb_datatype.SelectedIndex == 2)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 1;
                        mExtraMBS.Parity = 1;//odd
                    }
                    else if (cb_datatype.SelectedIndex == 3)
                    {
                        mExtraMBS.DataBits = 8;
                        mExtraMBS.StopBits = 2;
                        mExtraMBS.Parity = 0;//none
                    }
                    needSave = true;
                    break;
                case "nb_slaveNumber":
                    var nud_slaveNumber = (NumericUpDown)tmpCtrl;
                    if (mExtraMBS.SlaveNumber != (int)nud_slaveNumber.Value)
                    {
                        needSave = true;
                    }
                    mExtraMBS.SlaveNumber = (int)nud_slaveNumber.Value;
                    break;
                #endregion
                #region TCP controls
                case "nb_tcpPort":
                    var nud_Tcp = (NumericUpDown)tmpCtrl;
                    if (mExtraMBS.TcpPort != (int)nud_Tcp.Value)
                    {
                        needSave = true;
                    }
                    mExtraMBS.TcpPort = (int)nud_Tcp.Value;
                    break;
                case "nb_keepAlive":
                    var nud_KA = (NumericUpDown)tmpCtrl;
                    if (mExtraMBS.KeepAlive != (int)nud_KA.Value)
                    {
                        needSave = true;
                    }
                    mExtraMBS.KeepAlive = (int)nud_KA.Value;
                    break;
                #endregion
                #region other controls
                case "rb_updateCOV":
                    // Reads the radio button from sender directly, and the stored flag follows its
                    // Checked state.
                    var tmp_rbc_updateCOV = (RadioButton)sender;
                    if (mExtraMBS.IsUpdateCOV != tmp_rbc_updateCOV.Checked)
                        needSave = true;
                    mExtraMBS.IsUpdateCOV = tmp_rbc_updateCOV.Checked;
                    break;
                case "cb_analogFormat":
                    var tmp_cb_af = (ComboBox)tmpCtrl;
                    // FormatExtra 1 gives each Modbus object two slots in PreXBLActions.
                    if (mExtraMBS.FormatExtra != tmp_cb_af.SelectedIndex)
                        needSave = true;
                    mExtraMBS.FormatExtra = tmp_cb_af.SelectedIndex;
                    break;
                    #endregion
            }
            if (needSave)
                UpdateNeedSave(sender, e);
        }

        /// <summary>
        /// The link tables are only built for a project that passes CheckProject. If the build
        /// fails, the error is logged and the summary is still shown.
        /// </summary>
        private void ViewMBSSummary(object sender, EventArgs e)
        {
            // CheckProject runs with isDHCP false. On failure the message shows firstError plus 1,
            // so a firstError of 4 is shown as object 5.
            int firstError = -1;
            ErrorCheckProject aux_;
            string aux;
            if (!CheckProject(ref firstError, false, out aux_, out aux))
            {
                MetroFramework.MetroMessageBox.Show(Application.OpenForms[0], Resources.message_projectNOK
                        + " " + aux
                        + ". "
                        + Resources.message_CheckObject
                        + " " + (firstError + 1).ToString(), ""
                    , MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // PreXBLActions follows ExtraProtocol, so the link tables are only built when the
            // project's extra protocol is MBS.
            if (!PreXBLActions(out aux))
            {
                JalvirixLog.WriteError(aux);
            }

            // The summary dialog receives the whole project and is shown modally.
            using (frmExtraSummary frmES = new frmExtraSummary(this))
            {
                frmES.ShowDialog();
            }
        }

        #endregion

        #region LonDevices_Section

        private void ModifyDevice(object sender, EventArgs e)
        {
            // The device is copied and stored at its own index, which must equal its position in
            // _lonDevices. Args[0] says whether to mark the project changed and refresh the grid.
            LonDevice tmpD = new LonDevice((LonDevice)sender);
            bool needSave = (bool)((MyEventArgs)e).Args[0];
            mExternal._lonDevices[tmpD.index] = tmpD;

            if (needSave)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        private void StopUpdate(object sender, EventArgs e)
        {
            StopUpdateSignalsGridView("", e);
        }

        private void AddDevice(object sender, EventArgs e)
        {
            // Unlike AddXIFFile, this handler keeps the new device's index as the sender set it. A
            // comm-error signal pair is created for the device whether or not need-save is
            // requested.
            bool needSave = (bool)((MyEventArgs)e).Args[0];
            LonDevice tmpD = new LonDevice((LonDevice)sender);

            mExternal._lonDevices.Add(tmpD);
            int idxCreated = tmpD.index;

            CreateVirtualErrorSignals(idxCreated);
            if (needSave)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        /// <summary>
        /// Each new device gets a virtual BI comm-error signal and its paired LON object, appended
        /// at the end of both lists with ConfigID equal to the list count.
        /// </summary>
        private void CreateVirtualErrorSignals(int idxCreated)
        {
            // The name includes the device index, so device 3 gets "Comm Error Device 3".
            mInternal.CreateBacNetObject(
                "Comm Error Device " + idxCreated.ToString(),
                BacnetType.BI,
                true,
                -1,
                255,
                -1,
                -1,
                mInternal._bacObjects.Count,
                mInternal._bacObjects.Count,
                true,
                true);

            mInternal.objectsCount++;

            // The LON partner is bound to device idxCreated. Its ConfigID and ExternalID are the
            // LON list count, which matches the BACnet count while the lists are aligned.
            mExternal.CreateLONObject(
                mExternal._lonObjects.Count,
                mExternal._lonObjects.Count,
                idxCreated,
                -1,
                0,
                -1,
                -2,
                true,
                true);

            mExternal.objectsCount++;
        }

        private void CloneDevice(object sender, EventArgs e)
        {
            LonDevice tmpD = new LonDevice((LonDevice)sender);
            MyEventArgs args = (MyEventArgs)e;
            bool needSave = (bool)args.Args[0];
            // Args[1] is the device being cloned, and its non-virtual objects are copied onto the
            // new device.
            LonDevice clonedDevice = (LonDevice)args.Args[1];

            mExternal._lonDevices.Add(tmpD);
            int idxCreated = tmpD.index;

            CreateVirtualErrorSignals(idxCreated);

            // ToList takes a snapshot before the loop adds to _lonObjects, because enumerating the
            // Where query while adding to the list would throw InvalidOperationException.
            var objectsToClone = mExternal._lonObjects
                .Where(x => x.deviceIndex == clonedDevice.index && !x.isVirtual)
                .ToList();

            // Cloned objects are read with obj.configID as a list index, which relies on each
            // ConfigID equalling its position in the list. The filter and operation lists are
            // shared with the source object, not copied.
            foreach (var obj in objectsToClone)
            {
                BACNetSrvObject bacnetobjClon =
                    new BACNetSrvObject(mInternal._bacObjects[obj.configID]);

                // The clone's ConfigID and ExternalID are the BACnet list count before adding. For
                // example, with 20 signals the first clone gets 20 and the next gets 21.
                int tmpCfgId = mInternal._bacObjects.Count;
                bacnetobjClon.ConfigID = (short)tmpCfgId;
                bacnetobjClon.ExternalID = (short)tmpCfgId;

                mInternal._bacObjects.Add(bacnetobjClon);
                mInternal.objectsCount++;

                LonObject lonobjClon =
                    new LonObject(mExternal._lonObjects[obj.configID]);

                lonobjClon.configID = tmpCfgId;
                lonobjClon.externalID = tmpCfgId;
                lonobjClon.deviceIndex = idxCreated;
                lonobjClon.filterIDs = obj.filterIDs;
                lonobjClon.operationIDs = obj.operationIDs;
                mExternal._lonObjects.Add(lonobjClon);
                mExternal.objectsCount++;
            }

            if (needSave)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }

        public void AddXIFFile(object sender, EventArgs e)
        {
            XifTemplate template = (XifTemplate)sender;
            // Args[0] carries the device to add, and the sender is the parsed XIF template, which
            // holds parallel LON and BACnet object lists.
            LonDevice tmpD = new LonDevice((LonDevice)((MyEventArgs)e).Args[0]);
            // The device's index is set to its position in the list before adding, so deviceIndex
            // values stay positions in the list.
            tmpD.index = mExternal._lonDevices.Count;
            mExternal._lonDevices.Add(tmpD);
            int idxCreated = tmpD.index;

            CreateVirtualErrorSignals(idxCreated);

            List<LonObject> tmpObj = template.LONObjects;
            List<BACNetSrvObject> tmpBAC = template.BACObjects;

            for (int i = 0; i < tmpObj.Count; i++)
            {
                // cfgId is the BACnet list count, so each imported signal is appended with a
                // ConfigID equal to its position.
                int cfgId = mInternal._bacObjects.Count;
                // Disabled template objects are only imported when ImportDisabled is set, but
                // every object is read from both template lists at the same index.
                if (tmpBAC[i].Active || template.ImportDisabled)
                {
                    mInternal.CreateBacNetObject(
                        tmpBAC[i].Name,
                        tmpBAC[i].TypeIndex,
                        tmpBAC[i].Active,
                        tmpBAC[i].BacUnits.index,
                        tmpBAC[i].LutIndex,
                        tmpBAC[i].MapIndex,
                        tmpBAC[i].NotificationIndex,
                        cfgId,
                        cfgId,
                        false,
                        false);
                    mInternal.objectsCount++;
                    // The object just created is copied, given the template's filter and operation
                    // lists, and stored back at the last position.
                    BACNetSrvObject tmpAux = new BACNetSrvObject(mInternal._bacObjects[mInternal._bacObjects.Count - 1]);
                    tmpAux.FilterIDs = tmpBAC[i].FilterIDs;
                    tmpAux.OperationIDs = tmpBAC[i].OperationIDs;
                    mInternal._bacObjects[mInternal._bacObjects.Count - 1] = tmpAux;

                    // The LON partner uses the same cfgId and is bound to the new device, with its
                    // address, read-write mode, SNVT number and SNVT item taken from the template.
                    mExternal.CreateLONObject(
                        cfgId,
                        cfgId,
                        idxCreated: idxCreated,
                        idxParam: tmpObj[i].address,
                        idxRW: (int)tmpObj[i].rwMode,
                        snvtNumber: tmpObj[i].snvtNumber,
                        snvtIndex: tmpObj[i].snvtItem);


                    LonObject tmpAux2 = new LonObject(mExternal._lonObjects[mExternal._lonObjects.Count - 1]);
                    tmpAux2.filterIDs = tmpObj[i].filterIDs;
                    tmpAux2.operationIDs = tmpObj[i].operationIDs;
                    mExternal._lonObjects[mExternal._lonObjects.Count - 1] = tmpAux2;
                    mExternal.objectsCount++;
                }
            }

            // Need-save and the grid refresh are raised in every case, even when no template
            // object was imported.
            UpdateNeedSave("", e);
            UpdateSignalsGridView("", e);
        }

        private void ManageUNVT(object sender, EventArgs e)
        {
            // Kept so the collection can be put back if the dialog is cancelled.
            var backup = new List<Snvt_Item>(mExternal._unvtCollection.ToList());
            using (frmUnvtManager frm = new frmUnvtManager(mExternal._unvtCollection))
            {
                frm.ShowDialog();
                // On OK the dialog's collection replaces the current one and the grid is
                // refreshed. Any other result restores the backup.
                if (frm.DialogResult == DialogResult.OK)
                {
                    mExternal._unvtCollection = frm.UNVTCollection;
                    UpdateSignalsGridView("", e);
                }
                else
                {
                    mExternal._unvtCollection = backup;
                }
            }
        }

        private void RemoveDevice(object sender, EventArgs e)
        {
            LonDevice tmpD = new LonDevice((LonDevice)sender);
            bool needSave = (bool)((MyEventArgs)e).Args[0];

            // The device's virtual signals are deleted from the highest ConfigID down, because
            // each delete renumbers everything after it.
            var tmpIndices = mExternal._lonObjects
                .Where(x => x.isVirtual && x.deviceIndex == tmpD.index)
                .ToList()
                .OrderByDescending(x => x.configID)
                .ToList();

            foreach (var obj in tmpIndices)
            {
                DeleteObject(obj.configID);
            }

            // DeleteDevice runs after the virtual signals are gone, and the loop below then
            // corrects deviceIndex on the remaining signals. For example, removing device 2 turns
            // deviceIndex 2 into -1 and 3 into 2, while 0, 1 and -1 stay as they are.
            mExternal.DeleteDevice(tmpD);


            for (int i = 0; i < mExternal._lonObjects.Count; i++)
            {
                LonObject tmpLON = new LonObject(mExternal._lonObjects[i]);
                
                // Signals on the removed device become unassigned (-1), and those on later devices
                // move down one so they match the shortened device list.
                if (tmpLON.deviceIndex != -1)
                {
                    if (tmpLON.deviceIndex == tmpD.index)
                        tmpLON.deviceIndex = -1;

                    else if (tmpLON.deviceIndex > tmpD.index)
                        tmpLON.deviceIndex--;
                }

                mExternal._lonObjects[i] = tmpLON;
            }

            if (needSave)
            {
                UpdateNeedSave("", e);
                UpdateSignalsGridView("", e);
            }
        }
        #endregion

        public override QuameTix.Protocols.InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override bool ChangedIPDetected(string ip)
        {
            // The new IP goes to the BACnet BBMD setting, and the method always reports true.
            mInternal.UpdateBBMDIP(ip);
            return true;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                // Only checks that the version string parses. The result is true whether or not it
                // does.
                Version res = new Version(connectedDevice.appVersion);
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message);
                return true;
            }
        }

        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            RowValidation valid;

            // BACnet columns are checked with their grid index, and LON columns with an index
            // local to LON. For example, with 10 internal columns, grid column 13 is LON column 3.
            // Any later column is accepted.
            if (colIndex < mInternal.columnsCount)
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage, out valid);
            else if (colIndex >= mInternal.columnsCount
                && colIndex < mInternal.columnsCount + mExternal.columnsCount)
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage, out valid);

            return true;
        }


        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                // The position just past the last row never gets a border. Otherwise a border
                // marks a change of device between the two rows.
                if (cfgID == mExternal._lonObjects.Count) return false;

                if (mExternal._lonObjects[cfgID].deviceIndex != mExternal._lonObjects[lastIndex].deviceIndex)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // An index past the end of the list ends here and gives no border.
                JalvirixLog.WriteError("IncludeTableBorder", ex);
                return false;
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            // CheckInternalRow and CheckExternalRow pass the row straight to one protocol, without
            // the column splitting that CheckThisRow does.
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        internal override void AddSpecificExcelWorksheets(XLWorkbook _workBookClosed)
        {
            // Only the BACnet side adds worksheets to the workbook.
            mInternal.GetExcelSheet(_workBookClosed);
        }

        internal override void ApplyRowVisualization(DataGridViewRow row, int objCfgId)
        {
            // HideDisabledRows is a base-project setting, and objCfgId is used as a position in
            // _lonObjects.
            if (HideDisabledRows)
            {
                row.Visible = mExternal.IsEnabledDevice(mExternal._lonObjects[objCfgId]);
            }
            else
            {
                row.Visible = true;
            }
        }
    }




}
