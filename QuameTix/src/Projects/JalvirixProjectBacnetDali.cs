/*
 * Couples an internal BACnet server, an external DALI bus and a Modbus slave into one project,
 * handing XML load and save and XBL node creation to the protocol object for each side. Before XBL
 * generation, PreXBLActions pairs each active BACnet object with the DALI object at the same list
 * index, keeping only pairs whose DALI device is valid. It then sorts the BACnet side by ObjectID
 * and rewrites indices so both sides still find each other. Without Modbus the pairing rides on
 * ExternalID fields and the BACnet aux table; with Modbus all three sides are joined through link
 * items built by CreateLinkTables. Both paths assign conversion tables, compact each port's ECG
 * list and end by rebuilding the BACnet alarm-fault and states tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using QuameTix.Protocols;
using QuameTix.Protocols.BAC;
using QuameTix.Protocols.BAC.Internal;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.Internal;
using SelroTor;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectBacnetDali : JalvirixProject
    {

        #region BACnet signal addresses

        /// <summary>
        /// Signal addresses run consecutively from 0 to 106 with no gaps or repeats, so a signal
        /// appended to this list takes 107.
        /// </summary>
        public const int SIG_BAC_DALI_ERR = 0;
        public const int SIG_BAC_DALI_TRIGGER_MULTISTATUS = 1;
        public const int SIG_BAC_DALI_STATUS = 2;
        public const int SIG_BAC_DALI_ACTUAL_LVL = 3;
        public const int SIG_BAC_DALI_DEVICE_TYPE = 4;
        public const int SIG_BAC_DALI_PHYSICAL_MINIMUM = 5;
        public const int SIG_BAC_DALI_MIN_LVL = 6;
        public const int SIG_BAC_DALI_MAX_LVL = 7;
        public const int SIG_BAC_DALI_POWERON_LVL = 8;
        public const int SIG_BAC_DALI_SYSFAILURE_LVL = 9;
        public const int SIG_BAC_DALI_FADETIME = 10;
        public const int SIG_BAC_DALI_FADERATE = 11;
        public const int SIG_BAC_DALI_ARC_POWERLVL = 12;
        public const int SIG_BAC_DALI_ARC_POWERONOFF = 13;
        public const int SIG_BAC_DALI_STEP_UPDOWN = 14;
        public const int SIG_BAC_DALI_RECALL_MINLEVEL = 15;
        public const int SIG_BAC_DALI_RECALL_MAXLEVEL = 16;
        public const int SIG_BAC_DALI_GOTO_SCENE = 17;
        public const int SIG_BAC_DALI_STORE_CURRLEVEL_ASSCENE = 18;
        public const int SIG_BAC_DALI_CLEARREMOVE_SCENE = 19;
        public const int SIG_BAC_DALI_SET_FADETIME = 20;
        public const int SIG_BAC_DALI_SET_FADERATE = 21;
        public const int SIG_BAC_DALI_SET_MINLVL = 22;
        public const int SIG_BAC_DALI_SET_MAXLVL = 23;
        public const int SIG_BAC_DALI_SET_POWERON_LVL = 24;
        public const int SIG_BAC_DALI_SET_SYSFAILURE_LVL = 25;
        public const int SIG_BAC_DALI_BURNINTIME_PERIOD = 26;
        public const int SIG_BAC_DALI_EMG_FAIL_STATUS = 27;
        public const int SIG_BAC_DALI_EMG_MODE = 28;
        public const int SIG_BAC_DALI_EMG_STATUS = 29;
        public const int SIG_BAC_DALI_EMG_BATTCHARGE = 30;
        public const int SIG_BAC_DALI_EMG_FUNCTEST_TIMING = 31;
        public const int SIG_BAC_DALI_EMG_DURTEST_TIMING = 32;
        public const int SIG_BAC_DALI_EMG_FUNCTEST_INTERVAL = 33;
        public const int SIG_BAC_DALI_EMG_DURTEST_INTERVAL = 34;
        public const int SIG_BAC_DALI_EMG_TESTEXEC_TOUT = 35;
        public const int SIG_BAC_DALI_EMG_PROLONGTIME = 36;
        public const int SIG_BAC_DALI_EMG_DURATIONTEST_RES = 37;
        public const int SIG_BAC_DALI_EMG_OPERATIONTIME = 38;
        public const int SIG_BAC_DALI_EMG_EMERGENCY_LEVEL = 39;
        public const int SIG_BAC_DALI_EMG_EMERGENCY_MINLEVEL = 40;
        public const int SIG_BAC_DALI_EMG_EMERGENCY_MAXLEVEL = 41;
        public const int SIG_BAC_DALI_EMG_RATED_DURATION = 42;
        public const int SIG_BAC_DALI_EMG_FEATURES = 43;
        public const int SIG_BAC_DALI_EMG_EMERGENCY_TIME = 44;
        public const int SIG_BAC_DALI_EMG_REST = 45;
        public const int SIG_BAC_DALI_EMG_INHIBIT = 46;
        public const int SIG_BAC_DALI_EMG_RESET_INHIBIT = 47;
        public const int SIG_BAC_DALI_EMG_START_FUNC_TEST = 48;
        public const int SIG_BAC_DALI_EMG_START_DURATION_TEST = 49;
        public const int SIG_BAC_DALI_EMG_STOP_TEST = 50;
        public const int SIG_BAC_DALI_EMG_RESET_FUNC_TEST = 51;
        public const int SIG_BAC_DALI_EMG_RESET_DURATION_TEST = 52;
        public const int SIG_BAC_DALI_EMG_RESET_LAMPTIME = 53;
        public const int SIG_BAC_DALI_EMG_STORE_TEST_TOUT = 54;
        public const int SIG_BAC_DALI_EMG_STORE_PROLONGTIME = 55;
        public const int SIG_BAC_DALI_EMG_STORE_FUNCTEST_INTERVAL = 56;
        public const int SIG_BAC_DALI_EMG_STORE_FUNCDUR_INTERVAL = 57;
        public const int SIG_BAC_DALI_EMG_STORE_EMG_LEVEL = 58;
        public const int SIG_BAC_DALI_LED_FAIL_STATUS = 59;
        public const int SIG_BAC_DALI_LED_GEARTYPE = 60;
        public const int SIG_BAC_DALI_LED_DIMCURVE = 61;
        public const int SIG_BAC_DALI_LED_ALLOWED_OPMODES = 62;
        public const int SIG_BAC_DALI_LED_FEATURES = 63;
        public const int SIG_BAC_DALI_LED_REFRUNNING = 64;
        public const int SIG_BAC_DALI_LED_CURPROTECTOR = 65;
        public const int SIG_BAC_DALI_LED_OPMODE = 66;
        public const int SIG_BAC_DALI_LED_FAST_FADETIME = 67;
        public const int SIG_BAC_DALI_LED_MINFAST_FADETIME = 68;
        public const int SIG_BAC_DALI_LED_REF_SYSPOWER = 69;
        public const int SIG_BAC_DALI_LED_ENABLE_DISABLE_CURRPROTECT = 70;
        public const int SIG_BAC_DALI_LED_SELECT_DIMCURVE = 71;
        public const int SIG_BAC_DALI_LED_STORE_FASTFADETIME = 72;
        public const int SIG_BAC_DALI_GROUP_ARCPOWER_LVL = 73;
        public const int SIG_BAC_DALI_GROUP_ARC_POWERONOFF = 74;
        public const int SIG_BAC_DALI_GROUP_STEP_UPDOWN = 75;
        public const int SIG_BAC_DALI_GROUP_RECALL_MINLEVEL = 76;
        public const int SIG_BAC_DALI_GROUP_RECALL_MAXLEVEL = 77;
        public const int SIG_BAC_DALI_GROUP_GOTO_SCENE = 78;
        public const int SIG_BAC_DALI_GROUP_STORE_CURRLEVAN_ASSCENE = 79;
        public const int SIG_BAC_DALI_GROUP_CLEARREMOVE_SCENE = 80;
        public const int SIG_BAC_DALI_GROUP_SET_FADETIME = 81;
        public const int SIG_BAC_DALI_GROUP_SET_FADERATE = 82;
        public const int SIG_BAC_DALI_GROUP_SET_MINLVL = 83;
        public const int SIG_BAC_DALI_GROUP_SET_MAXLVL = 84;
        public const int SIG_BAC_DALI_GROUP_SET_POWERON_LVLTIME = 85;
        public const int SIG_BAC_DALI_GROUP_SET_SYSFAILURE_LVL = 86;
        public const int SIG_BAC_DALI_GROUP_BURNINTIME_STATUS = 87;
        public const int SIG_BAC_DALI_GROUP_BURNINTIME = 88;
        public const int SIG_BAC_DALI_BDCAST_ARCPOWER_LVL = 89;
        public const int SIG_BAC_DALI_BDCAST_ARC_POWER_ONOFF = 90;
        public const int SIG_BAC_DALI_BDCAST_STEP_UPDOWN = 91;
        public const int SIG_BAC_DALI_BDCAST_RECALL_MINLEVEL = 92;
        public const int SIG_BAC_DALI_BDCAST_RECALL_MAXLEVEL = 93;
        public const int SIG_BAC_DALI_BDCAST_GOTO_SCENE = 94;
        public const int SIG_BAC_DALI_BDCAST_STORE_CURRLVL_ASSCENE = 95;
        public const int SIG_BAC_DALI_BDCAST_CLEARREMOVE_SCENE = 96;
        public const int SIG_BAC_DALI_BDCAST_SET_FADERATE = 97;
        public const int SIG_BAC_DALI_BDCAST_SET_FADETIME = 98;
        public const int SIG_BAC_DALI_BDCAST_SET_MINLVL = 99;
        public const int SIG_BAC_DALI_BDCAST_SET_MAXLVL = 100;
        public const int SIG_BAC_DALI_BDCAST_SET_POWERON_LVL = 101;
        public const int SIG_BAC_DALI_BDCAST_SET_SYSFAILURE_LVL = 102;
        public const int SIG_BAC_DALI_BDCAST_BURNINTIME_STATUS = 103;
        public const int SIG_BAC_DALI_BDCAST_BURNINTIME = 104;
        public const int SIG_BAC_DALI_ADDTOGROUP = 105;
        public const int SIG_BAC_DALI_REMOVEFROMGROUP = 106;

        #endregion

        /// <summary>
        /// BACnet side; its _bacObjects list is index-aligned with mExternal._dlObjects, and every
        /// enabling loop below relies on that alignment.
        /// </summary>
        InternalBacNet mInternal;
        /// <summary>
        /// DALI side; holds the ports, ECG lists and DALI objects that PreXBLActions filters and
        /// reindexes.
        /// </summary>
        ExternalDali mExternal;
        /// <summary>
        /// Modbus side, joined in only when ExtraProtocol is MBS; ParseExtraProtocol can replace
        /// this instance.
        /// </summary>
        InternalMbs mExtraMBS;

        const string ERROR_MAXOBJECTS = "MAXOBJECTS";

        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        private V6CommObject _mComm;

        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler StopUpdateSignalsGridView;

        public override CompId CompatibilityID
        {
            get
            {
                // For the BRARETIX OEM the id depends on the DALI port count: more than one port
                // gives SCY_2DALI, one or zero gives SCY_1DALI; any other OEM gets IBOX_BAC_DALI.
                if (JalvirixOem.Code == QuameTix.OemCode.BRARETIX)
                {
                    if (mExternal._portsCount > 1)
                        return CompId.SCY_2DALI;
                    else
                        return CompId.SCY_1DALI;
                }
                else
                    return CompId.IBOX_BAC_DALI;
            }
        }

        private bool CheckDaliParams = true;

        public JalvirixProjectBacnetDali(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true)
            : base(_internal, _external, initializeForm)
        {
            mInternal = new InternalBacNet(initializeForm);
            // Both grid-refresh events of the BACnet object feed the same UpdateSignals handler,
            // so either one triggers the same refresh.
            mInternal.UpdateSignalsGridViewInternal += new EventHandler(UpdateSignals);
            mInternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            mInternal.UpdateNeedSave += new EventHandler(UpdateNeedSaveProtocol);
            mInternal.UpdateSignalsGridView += new EventHandler(UpdateSignals);

            _internalType = _internal;

            _externalType = _external;
            // The DALI side is built for a BACnet internal protocol whatever _external holds; that
            // parameter is only stored in _externalType.
            mExternal = new ExternalDali(Internal_Protocol.BACNET, initializeForm);
            // A Modbus instance exists from construction, so GetExtraXMLNode and
            // CreateExtraXBLNode have an object to call even when no extra protocol was parsed.
            mExtraMBS = new InternalMbs(true, initializeForm);

            OemCodes.Add((int)JalvirixOem.Code);

        }

        public override void ParseInternalProtocol(XmlNode node)
        {
            // Loading hands each XML node straight to the matching protocol object; this class
            // reads no attributes of its own here.
            mInternal.ParseProtocolXML(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocolXML(node);
        }

        public override void ParseExtraProtocol(XmlNode node)
        {
            // Precondition: node must carry a ProtocolType attribute; the indexer yields null when
            // it is absent, and reading Value then throws.
            string protocolType = node.Attributes["ProtocolType"].Value.ToString();
            switch (protocolType)
            {
                case "MBS":
                    // MBS discards the current Modbus instance and parses into a fresh one with
                    // form initialization on; "ASCII" and any other type leave the current
                    // instance as it is.
                    mExtraMBS = new InternalMbs(true, true);
                    mExtraMBS.ParseProtocolXML(node);
                    break;
                case "ASCII":
                    break;
            }
        }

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
            // Calls into the Modbus instance regardless of ExtraProtocol.
            return mExtraMBS.GetXMLProtocol(node, xDoc);
        }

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
            // The extra XBL node comes from the Modbus object's internal-node builder, because
            // Modbus acts as a server here.
            return mExtraMBS.CreateInternalXBLNode(out internalNode, out messageError);
		}

        public override bool ExtraProtocolEnabled()
        {
            // Reports that an extra protocol is available for this project type.
            return true;
        }

        #region PreXBLActions
        public override bool PreXBLActions(out string messageError)
        {
            // Any exception from the steps below is logged and turned into false plus a localized
            // message; the caller never sees the exception itself.
            messageError = "";
            try
            {
                mLinkTable.ClearTable();

                // With Modbus present the three sides are joined through link tables; otherwise
                // BACnet and DALI are joined directly through their ExternalID fields.
                if (ExtraProtocol == Extra_Protocol.MBS)
                {
                    PreXBLActionsWithExtra();
                }
                else
                {
                    // Fresh lists on each run, so repeated builds don't accumulate objects from an
                    // earlier one.
                    mInternal._enabledBacObjects = new List<BACNetSrvObject>();
                    mInternal._errorSignals = new List<BACNetSrvObject>();
                    mExternal._enabledDlbjects = new List<Protocols.DALI.DaliObject>();
                    mExternal._enabledDLECG = new List<List<Protocols.DALI.DaliEcg>>();

                    // Index i addresses _bacObjects and _dlObjects together, so _dlObjects needs
                    // at least as many entries; a pair is enabled only if the BACnet object is
                    // Active and its DALI partner passes IsValidDevice.
                    for (int i = 0; i < mInternal._bacObjects.Count; i++)
                    {
                        if (mInternal._bacObjects[i].Active && mExternal.IsValidDevice(mExternal._dlObjects[i]))
                        {
                            var o = new BACNetSrvObject(mInternal._bacObjects[i]);
                            // ExternalID temporarily holds the position in the enabled lists, e.g.
                            // the third enabled pair gets 2; the DALI object is appended at the
                            // same position, so this value keeps the pair linked after the sort
                            // below reorders only the BACnet list.
                            o.ExternalID = (short)mInternal._enabledBacObjects.Count; //Include in _enabledList Ibox Specifics
                            mInternal._enabledBacObjects.Add(o);

                            mExternal._enabledDlbjects.Add(mExternal._dlObjects[i]);
                        }
                    }

                    // Example: enabled pairs with ObjectIDs 5 and 2 (ExternalIDs 0 and 1) become
                    // [2 with ExternalID 1, 5 with ExternalID 0]; the DALI list keeps its order.
                    mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.ObjectID).ToList();

                    // 5.- update internal ObjId aux table
                    mInternal.FillBacOnbjectAuxTable();

                    // 6.- update external ObjId
                    for (int i = 0; i < mInternal._bacObjectIdTable.Count; i++) // update External ID --> in this case mInternal._bacObjectIdTable.extID will be the same as mExternal._enabledDlbjects (because dali will be always the master)
                    {
                        // Aux entry i holds an index into _enabledDlbjects, or -1 when it has no
                        // DALI partner; the DALI object then stores i as its externalID so it
                        // points back to that aux entry.
                        int eI = mInternal._bacObjectIdTable[i].externalID;

                        if (eI != -1)
                        {
                            var o = new Protocols.DALI.DaliObject(mExternal._enabledDlbjects[eI]);
                            o.externalID = (short)i;
                            mExternal._enabledDlbjects[eI] = o;
                        }
                    }

                    // 6.5.- Create conversions table
                    CreateConversionsTable();

                    // 6.8.- Create enabled ECG list
                    for (int j = 0; j < mExternal._portsList.Count; j++)
                    {
                        // Builds one compacted ECG list per port, in _portsList order, keeping
                        // only ECGs that are enabled and have an address (addr not -1).
                        List<Protocols.DALI.DaliEcg> decgs = new List<DaliEcg>();
                        for (int i = 0; i < mExternal._portsList[j].ecgList.Count; i++)
                        {
                            // DALI objects are matched to the port through portIndex equal to the
                            // port's index value, not its position j in the list.
                            if (mExternal._portsList[j].ecgList[i].enabled && mExternal._portsList[j].ecgList[i].addr != -1)//if is enabled, add it.
                            {
                                for (int k = 0; k < mExternal._enabledDlbjects.Count; k++) //update ecgIndex if needed
                                {
                                    if (mExternal._enabledDlbjects[k].ecgIndex == mExternal._portsList[j].ecgList[i].idx && mExternal._enabledDlbjects[k].portIndex == mExternal._portsList[j].index)
                                    {
                                        Protocols.DALI.DaliObject o = new Protocols.DALI.DaliObject(mExternal._enabledDlbjects[k]);
                                        // Remaps objects from the ECG's idx to its position in the
                                        // compacted list, set before the Add so decgs.Count is
                                        // that position; e.g. ECGs idx 0 (disabled), 1 and 3 give
                                        // idx 1 -> 0 and idx 3 -> 1.
                                        o.ecgIndex = decgs.Count;
                                        mExternal._enabledDlbjects[k] = o;
                                    }
                                }
                                decgs.Add(mExternal._portsList[j].ecgList[i]);
                            }
                        }
                        mExternal._enabledDLECG.Add(decgs);
                    }

                    // 7.- map External Dali ID to Ibox
                    for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
                    {
                        // ExternalID still holds the pairing position from the enabling loop, so
                        // this loop finds the right DALI partner even though the BACnet list is
                        // sorted; after it, ExternalID carries the DALI id and the pairing index
                        // is gone.
                        var o = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                        Protocols.DALI.DaliObject d = new Protocols.DALI.DaliObject(mExternal._enabledDlbjects[o.ExternalID]);
                        // The DALI id is built from the object and the channel of its port; here
                        // _portsList is indexed directly by d.portIndex.
                        o.ExternalID = Protocols.DALI.JalvirixDali.ConstructDaliExternalID(d, mExternal._portsList[d.portIndex].channelID);
                        mInternal._enabledBacObjects[i] = o;
                    }

                    // The procedure id counter restarts at 0 before the alarm-fault and states
                    // tables are rebuilt from the final enabled list.
                    mInternal.ncProcIdGenerator = 0;
                    mInternal.CreateAlarmFaultTables();
                    mInternal.CreateStatesTable();
                }
            }
            catch (Exception e)
			{
                JalvirixLog.WriteError(e);
				messageError = Properties.Resources.error_preXBLActions;
				return false;
			}
			return true;
        }

        public void PreXBLActionsWithExtra()
        {
            // Builds the three enabled lists in lockstep, so until the BACnet sort index i names
            // the same configured object on the BACnet, DALI and Modbus sides; exceptions
            // propagate to PreXBLActions, which logs them.
            mLinkTable = new LinkTable();

            mInternal._enabledBacObjects = new List<BACNetSrvObject>();

            mExternal._enabledDlbjects = new List<Protocols.DALI.DaliObject>();
            mExternal._enabledDLECG = new List<List<Protocols.DALI.DaliEcg>>();

            mInternal._errorSignals = new List<BACNetSrvObject>();

            mExtraMBS.MbsObjects = new List<Protocols.MB.MbsObject>();
            mExtraMBS.EnabledMbsObjects = new List<Protocols.MB.MbsObject>();

            // Next Modbus id to hand out, counted only over enabled pairs.
            int sExternalID = 0;

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].Active && mExternal.IsValidDevice(mExternal._dlObjects[i]))
                {
                    var bo = new BACNetSrvObject(mInternal._bacObjects[i]);
                    // Plain enabled position; CreateLinkTables uses it as the source id of the
                    // BACnet link items and then replaces it.
                    bo.ExternalID = mInternal._enabledBacObjects.Count; //Set new index - Include in _enabledList Ibox Specifics

                    mInternal._enabledBacObjects.Add(bo);
                    mExternal._enabledDlbjects.Add(mExternal._dlObjects[i]);

                    MbsObject mo = mExtraMBS.CreateMBSObjectExtra(mInternal._bacObjects[i], sExternalID);
                    mExtraMBS.EnabledMbsObjects.Add(mo);

                    // With FormatExtra 1 each object takes two consecutive Modbus ids, e.g. 0, 2,
                    // 4; any other format takes one each, e.g. 0, 1, 2.
                    if (mExtraMBS.FormatExtra == 1)
                    {
                        sExternalID += 1;
                    }

                    sExternalID += 1;
                }
            }

            // Must run before CreateLinkTables, which reads the ConversionID values set here.
            CreateConversionsTable();

            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // The lists are still index-aligned because all were appended in the same
                // iteration; each Modbus object inherits its BACnet partner's conversion table.
                mExtraMBS.EnabledMbsObjects[i].conversionID = mInternal._enabledBacObjects[i].ConversionID;
            }

            // Afterwards every object's external id is the index of its first link item.
            CreateLinkTables();

            {
                int readExtrnalId, index;
                for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
                {
                    // Partners are found by ConfigID; FindIndex gives -1 when none matches, and
                    // indexing with it throws, so each enabled BACnet object needs a DALI and a
                    // Modbus partner with the same id. Their first link items are linked to the
                    // BACnet ObjectID.
                    index = mExternal._enabledDlbjects.FindIndex(x => x.configID == mInternal._enabledBacObjects[i].ConfigID);
                    readExtrnalId = mExternal._enabledDlbjects[index].externalID;
                    mLinkTable.UpdateLinkTable(readExtrnalId, mInternal._enabledBacObjects[i].ObjectID);

                    index = mExtraMBS.EnabledMbsObjects.FindIndex(x => x.configID == mInternal._enabledBacObjects[i].ConfigID);
                    readExtrnalId = mExtraMBS.EnabledMbsObjects[index].externalID;
                    mLinkTable.UpdateLinkTable(readExtrnalId, mInternal._enabledBacObjects[i].ObjectID);
                }
            }

            // Order enabled BACNet objects by their ObjectID
            mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.ObjectID).ToList();

            // update internal ObjId
            mInternal.FillBacOnbjectAuxTable();
            // After the sort the partners' first items are linked again, this time to the object's
            // sorted position i; matching by ConfigID keeps this right although the BACnet order
            // has changed.
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                var position = mExternal._enabledDlbjects.FindIndex(x => x.configID == mInternal._enabledBacObjects[i].ConfigID);
                var readExtrnalId = mExternal._enabledDlbjects[position].externalID;
                mLinkTable.UpdateLinkTable(readExtrnalId, i);

                position = mExtraMBS.EnabledMbsObjects.FindIndex(x => x.configID == mInternal._enabledBacObjects[i].ConfigID);
                readExtrnalId = mExtraMBS.EnabledMbsObjects[position].externalID;
                mLinkTable.UpdateLinkTable(readExtrnalId, i);
            }

            // Runs before the next loop, so ConstructDaliExternalID gets the objects with
            // compacted ecgIndex values.
            CreateEnabledECGList();

            for (int i = 0; i < mExternal._enabledDlbjects.Count; i++)
            {
                var o = mExternal._enabledDlbjects[i];
                // This DALI id is the read side; it is linked to the BACnet object's first item
                // and to the Modbus object's second item.
                var readExternalID = Protocols.DALI.JalvirixDali.ConstructDaliExternalID(o, mExternal._portsList[o.portIndex].channelID);
                var position = mInternal._enabledBacObjects.FindIndex(x => x.ConfigID == mExternal._enabledDlbjects[i].configID);
                var writeExternalID = mInternal._enabledBacObjects[position].ExternalID;
                mLinkTable.UpdateLinkTable(writeExternalID, readExternalID);

                position = mExtraMBS.EnabledMbsObjects.FindIndex(x => x.configID == mExternal._enabledDlbjects[i].configID);
                writeExternalID = mExtraMBS.EnabledMbsObjects[position].externalID;
                // The +1 reaches the second link item, which CreateLinkTables creates right after
                // each object's first.
                mLinkTable.UpdateLinkTable(writeExternalID + 1, readExternalID);
            }

            for (int i = 0; i < mExtraMBS.EnabledMbsObjects.Count; i++)
            {
                // Each Modbus position i is linked from the second items of its BACnet and DALI
                // partners, again found by ConfigID.
                var position = mInternal._enabledBacObjects.FindIndex(x => x.ConfigID == mExtraMBS.EnabledMbsObjects[i].configID);
                var extID = mInternal._enabledBacObjects[position].ExternalID;
                mLinkTable.UpdateLinkTable(extID + 1, i);

                position = mExternal._enabledDlbjects.FindIndex(x => x.configID == mExtraMBS.EnabledMbsObjects[i].configID);
                extID = mExternal._enabledDlbjects[position].externalID;
                mLinkTable.UpdateLinkTable(extID + 1, i);
            }

            // As in the other branch, the procedure id counter restarts before the alarm-fault and
            // states tables are rebuilt.
            mInternal.ncProcIdGenerator = 0;
            mInternal.CreateAlarmFaultTables();
            mInternal.CreateStatesTable();
        }

        /// <summary>
        /// Create the link table items for the enabled objects of every protocol
        /// </summary>
        private void CreateLinkTables()
        {
            // Gives every enabled object two link items, first arguments BACnet 1 and 2, DALI 0
            // and 2, Modbus 0 and 1, last flag false then true.
            mLinkTable.ClearTable();

            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                int runIndex;

                var o = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                o.UseLinkTables = true;

                // The BACnet first item carries the object's conversion table; the second gets
                // 255, the id CreateConversionsTable leaves when no conversion applies.
                runIndex = mLinkTable.CreateNewLinkItem(1, o.ExternalID, o.ConversionID, false);
                mLinkTable.CreateNewLinkItem(2, o.ExternalID, 255, true);

                // Callers reach the second item as this index + 1, so the two CreateNewLinkItem
                // calls must stay adjacent and in this order.
                o.ExternalID = runIndex;
                mInternal._enabledBacObjects[i] = o;
            }

            for (int i = 0; i < mExternal._enabledDlbjects.Count; i++)
            {
                int runIndex;

                var o = new Protocols.DALI.DaliObject(mExternal._enabledDlbjects[i]);
                o.useLinkTable = true;
                // Both DALI items carry the DALI conversion table; on the Modbus path externalID
                // is still the value copied from _dlObjects.
                runIndex = mLinkTable.CreateNewLinkItem(0, o.externalID, o.conversionID, false);
                mLinkTable.CreateNewLinkItem(2, o.externalID, o.conversionID, true);

                o.externalID = runIndex;
                mExternal._enabledDlbjects[i] = o;
            }

            for (int i = 0; i < mExtraMBS.EnabledMbsObjects.Count; i++)
            {
                int runIndex;

                var o = new Protocols.MB.MbsObject(mExtraMBS.EnabledMbsObjects[i]);
                o.useLinkTables = true;

                // The Modbus first item has no conversion, while the second carries the table
                // inherited from the BACnet partner.
                runIndex = mLinkTable.CreateNewLinkItem(0, o.externalID, 255, false);
                mLinkTable.CreateNewLinkItem(1, o.externalID, o.conversionID, true);

                o.externalID = runIndex;
                mExtraMBS.EnabledMbsObjects[i] = o;
            }
        }

        /// <summary>
        /// Create a new enabled ECG list (a list of list)
        /// </summary>
        private void CreateEnabledECGList()
        {
            // Appends to _enabledDLECG without clearing it, so the caller must reset that list
            // first; ecgIndex remapping works as in PreXBLActions.
            for (int i = 0; i < mExternal._portsList.Count; i++)
            {
                List<Protocols.DALI.DaliEcg> decgs = new List<DaliEcg>();
                for (int j = 0; j < mExternal._portsList[i].ecgList.Count; j++)
                {
                    if (mExternal._portsList[i].ecgList[j].enabled && mExternal._portsList[i].ecgList[j].addr != -1)//if is enabled, add it.
                    {
                        for (int k = 0; k < mExternal._enabledDlbjects.Count; k++) //update ecgIndex if needed
                        {
                            if (mExternal._enabledDlbjects[k].ecgIndex == mExternal._portsList[i].ecgList[j].idx && mExternal._enabledDlbjects[k].portIndex == mExternal._portsList[i].index)
                            {
                                Protocols.DALI.DaliObject o = new Protocols.DALI.DaliObject(mExternal._enabledDlbjects[k]);
                                o.ecgIndex = decgs.Count;
                                mExternal._enabledDlbjects[k] = o;
                            }
                        }
                        decgs.Add(mExternal._portsList[i].ecgList[j]);
                    }
                }
                //Add asociated Ports ECG List
                mExternal._enabledDLECG.Add(decgs);
            }
        }

        /// <summary>
        /// Create the signals Conversions Tables with the filters and operations setted in the Objects
        /// </summary>
        private void CreateConversionsTable()
        {
            // Starts a new activeConversions list on each call; each created conversion list is
            // appended to it and its id stored on the object, otherwise 255.
            activeConversions = new List<Conversion>();
            activeMappings = mRemappings;
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
				int cTableID = 255;
				// && binds tighter than ||: non-input objects get a conversion list when they have
				// filters or operations, input objects only when they have operations, their
				// filters then passed along too.
				if (!JalvirixBACnet.ObjectIsInput(mInternal._enabledBacObjects[i]) && mInternal._enabledBacObjects[i].FilterIDs.Count > 0 || mInternal._enabledBacObjects[i].OperationIDs.Count > 0)
				{
					cTableID = JalvirixConversion.CreateConversionList(
						mInternal._enabledBacObjects[i].FilterIDs, 
						mInternal._enabledBacObjects[i].OperationIDs,
						mFilters, 
						mOperations, 
						activeConversions);
				}

                var o = new BACNetSrvObject(mInternal._enabledBacObjects[i]);
                o.ConversionID = (short)cTableID;
                mInternal._enabledBacObjects[i] = o;
            }

            for (int i = 0; i < mExternal._enabledDlbjects.Count; i++)
            {
				int cTableID = 255;
				// DALI objects get a conversion list whenever they have any filter or operation,
				// with no input check.
				if (mExternal._enabledDlbjects[i].filterIDs.Count > 0 || mExternal._enabledDlbjects[i].operationIDs.Count > 0)
				{
					cTableID = JalvirixConversion.CreateConversionList(
						mExternal._enabledDlbjects[i].filterIDs, 
						mExternal._enabledDlbjects[i].operationIDs,
						mFilters, 
						mOperations, 
						activeConversions);
				}


				var o = new Protocols.DALI.DaliObject(mExternal._enabledDlbjects[i]);
				o.conversionID = (short)cTableID;
                mExternal._enabledDlbjects[i] = o;
			}
        }
        #endregion PreXBLActions

        #region PostXBLActions

        public override bool PostXBLActions(out string messageError)
        {
            // No work after XBL generation; the message is empty and the result is true.
            messageError = "";
            return true;
        }

        #endregion PostXBLActions

        public override bool UpdateProjectParametersFromXBL(System.Collections.Generic.List<XblElement> XBLInfo)
        {
            try
            {
                // Only element 2 of XBLInfo is used and it must be an XblNode; a shorter list or
                // another element type throws, which is logged and reported as false.
                mInternal.UpdateBACNetParametersFromXBL((XblNode)XBLInfo[2]);
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
            return true;
        }
    }
}
