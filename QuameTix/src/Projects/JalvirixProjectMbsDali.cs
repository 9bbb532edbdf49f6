/*
 * Builds a project that pairs an internal MBS object list (held by mInternal) with an external
 * DALI object list (held by mExternal) and keeps the two aligned by index, so grid row i,
 * MbsObjects[i] and _dlObjects[i] all describe one signal. Before XBL output, PreXBLActions keeps
 * the enabled, valid pairs, sorts the MBS entries into buffer order, links each DALI entry back to
 * its sorted position, builds conversion tables, compacts each port's ECG list, and then swaps
 * each MBS externalID for a DALI external ID. The grid methods fill rows from both sides and add
 * conversion cells when conversions are on. Edited rows are written back by splitting their cells
 * at the internal column count. The license methods set object, ECG and port limits on both sides,
 * and the internal side's events are passed on through this class's own grid events.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Protocols.DALI;
using QuameTix.Protocols.DALI.External;
using QuameTix.Protocols.MB;
using QuameTix.Protocols.MB.Internal;
using QuameTix.Properties;

namespace QuameTix.Projects
{
    public partial class JalvirixProjectMbsDali : JalvirixProject
    {
        #region DALI constants

        //Signal types
        public const int SIG_DALI_ERR = 1;                                      //1
        public const int SIG_DALI_TRIGGER_MULTISTATUS = 4;                      //4
        public const int SIG_DALI_STATUS = 5;                                   //5
        public const int SIG_DALI_ACTUAL_LVL = 6;                               //6
        public const int SIG_DALI_DEVICE_TYPE = 7;                              //7
        public const int SIG_DALI_PHYSICAL_MINIMUM = 8;                         //8
        public const int SIG_DALI_MIN_LVL = 9;                                  //9
        public const int SIG_DALI_MAX_LVL = 10;                                 //10
        public const int SIG_DALI_POWERON_LVL = 11;                             //11
        public const int SIG_DALI_SYSFAILURE_LVL = 12;                          //12
        public const int SIG_DALI_FADETIME = 13;                                //13
        public const int SIG_DALI_FADERATE = 14;                                //14
        public const int SIG_DALI_ARC_POWERLVL = 15;                            //15
        public const int SIG_DALI_ARC_POWERONOFF = 16;                          //16
        public const int SIG_DALI_STEP_UPDOWN = 17;                             //17
        public const int SIG_DALI_RECALL_MINLEVEL = 18;                         //18
        public const int SIG_DALI_RECALL_MAXLEVEL = 19;                         //19
        public const int SIG_DALI_GOTO_SCENE = 20;                              //20
        public const int SIG_DALI_STORE_CURRLEVEL_ASSCENE = 21;                 //21
        public const int SIG_DALI_CLEARREMOVE_SCENE = 22;                       //22
        public const int SIG_DALI_SET_FADETIME = 23;                            //23
        public const int SIG_DALI_SET_FADERATE = 24;                            //24
        public const int SIG_DALI_SET_MINLVL = 25;                              //25
        public const int SIG_DALI_SET_MAXLVL = 26;                              //26
        public const int SIG_DALI_SET_POWERON_LVL = 27;                         //27
        public const int SIG_DALI_SET_SYSFAILURE_LVL = 28;                      //28
        public const int SIG_DALI_ADD_GROUP = 29;                               //29
        public const int SIG_DALI_DEL_GROUP = 30;                               //30
        public const int SIG_DALI_V4MULTICMD = 31;                              //31
        public const int SIG_DALI_BURNINTIME_PERIOD = 35;                       //35

        public const int SIG_DALI_EMG_FAIL_STATUS = 42;                         //42
        public const int SIG_DALI_EMG_MODE = 43;                                //43                           
        public const int SIG_DALI_EMG_STATUS = 44;                              //44
        public const int SIG_DALI_EMG_BATTCHARGE = 45;                          //45
        public const int SIG_DALI_EMG_FUNCTEST_TIMING = 46;                     //46
        public const int SIG_DALI_EMG_DURTEST_TIMING = 47;                      //47    
        public const int SIG_DALI_EMG_FUNCTEST_INTERVAL = 48;                   //48
        public const int SIG_DALI_EMG_DURTEST_INTERVAL = 49;                    //49
        public const int SIG_DALI_EMG_TESTEXEC_TOUT = 50;                       //50
        public const int SIG_DALI_EMG_PROLONGTIME = 51;                         //51   
        public const int SIG_DALI_EMG_DURATIONTEST_RES = 52;                    //52     
        public const int SIG_DALI_EMG_OPERATIONTIME = 53;                       //53   
        public const int SIG_DALI_EMG_EMERGENCY_LEVEL = 54;                     //54   
        public const int SIG_DALI_EMG_EMERGENCY_MINLEVEL = 55;                  //55   
        public const int SIG_DALI_EMG_EMERGENCY_MAXLEVEL = 56;                  //56 
        public const int SIG_DALI_EMG_RATED_DURATION = 57;                      //57  
        public const int SIG_DALI_EMG_FEATURES = 58;                            //58    
        public const int SIG_DALI_EMG_EMERGENCY_TIME = 59;                      //59        
        public const int SIG_DALI_EMG_REST = 60;                                //60    
        public const int SIG_DALI_EMG_INHIBIT = 61;                             //61    
        public const int SIG_DALI_EMG_RESET_INHIBIT = 62;                       //62       
        public const int SIG_DALI_EMG_START_FUNC_TEST = 63;                     //63 
        public const int SIG_DALI_EMG_START_DURATION_TEST = 64;                 //64 
        public const int SIG_DALI_EMG_STOP_TEST = 65;                           //65  
        public const int SIG_DALI_EMG_RESET_FUNC_TEST = 66;                     //66   
        public const int SIG_DALI_EMG_RESET_DURATION_TEST = 67;                 //67 
        public const int SIG_DALI_EMG_RESET_LAMPTIME = 68;                      //68     
        public const int SIG_DALI_EMG_STORE_TEST_TOUT = 69;                     //69  
        public const int SIG_DALI_EMG_STORE_PROLONGTIME = 70;                   //70  
        public const int SIG_DALI_EMG_STORE_FUNCTEST_INTERVAL = 71;             //71  
        public const int SIG_DALI_EMG_STORE_FUNCDUR_INTERVAL = 72;              //72   
        public const int SIG_DALI_EMG_STORE_EMG_LEVEL = 73;                     //73

        public const int SIG_DALI_LED_FAIL_STATUS = 80;
        public const int SIG_DALI_LED_GEARTYPE = 81;
        public const int SIG_DALI_LED_DIMCURVE = 82;
        public const int SIG_DALI_LED_ALLOWED_OPMODES = 83;
        public const int SIG_DALI_LED_FEATURES = 84;
        public const int SIG_DALI_LED_REFRUNNING = 85;
        public const int SIG_DALI_LED_CURPROTECTOR = 86;
        public const int SIG_DALI_LED_OPMODE = 87;
        public const int SIG_DALI_LED_FAST_FADETIME = 88;
        public const int SIG_DALI_LED_MINFAST_FADETIME = 89;
        public const int SIG_DALI_LED_REF_SYSPOWER = 90;
        public const int SIG_DALI_LED_ENABLE_DISABLE_CURRPROTECT = 91;
        public const int SIG_DALI_LED_SELECT_DIMCURVE = 92;
        public const int SIG_DALI_LED_STORE_FASTFADETIME = 93;

        /// <summary>
        /// Group commands occupy 6400–6416 and follow the per-device order from arc power level to
        /// system failure level. They then go straight to V4 multi-command, with no add or delete
        /// group entries, and end with two burn-in entries.
        /// </summary>
        public const int SIG_DALI_GROUP_ARCPOWER_LVL = 6400;
        public const int SIG_DALI_GROUP_ARC_POWERONOFF = 6401;
        public const int SIG_DALI_GROUP_STEP_UPDOWN = 6402;
        public const int SIG_DALI_GROUP_RECALL_MINLEVEL = 6403;
        public const int SIG_DALI_GROUP_RECALL_MAXLEVEL = 6404;
        public const int SIG_DALI_GROUP_GOTO_SCENE = 6405;
        public const int SIG_DALI_GROUP_STORE_CURRLEVAN_ASSCENE = 6406;
        public const int SIG_DALI_GROUP_CLEARREMOVE_SCENE = 6407;
        public const int SIG_DALI_GROUP_SET_FADETIME = 6408;
        public const int SIG_DALI_GROUP_SET_FADERATE = 6409;
        public const int SIG_DALI_GROUP_SET_MINLVL = 6410;
        public const int SIG_DALI_GROUP_SET_MAXLVL = 6411;
        public const int SIG_DALI_GROUP_SET_POWERON_LVLTIME = 6412;
        public const int SIG_DALI_GROUP_SET_SYSFAILURE_LVL = 6413;
        public const int SIG_DALI_GROUP_SET_V4MULTICMD = 6414;
        public const int SIG_DALI_GROUP_BURNINTIME_STATUS = 6415;
        public const int SIG_DALI_GROUP_BURNINTIME = 6416;

        /// <summary>
        /// The broadcast block 6800–6816 has the same layout as the group block, offset by 400, so
        /// SIG_DALI_BDCAST_X equals SIG_DALI_GROUP_X + 400 for each pair.
        /// </summary>
        public const int SIG_DALI_BDCAST_ARCPOWER_LVL = 6800;
        public const int SIG_DALI_BDCAST_ARC_POWER_ONOFF = 6801;
        public const int SIG_DALI_BDCAST_STEP_UPDOWN = 6802;
        public const int SIG_DALI_BDCAST_RECALL_MINLEVEL = 6803;
        public const int SIG_DALI_BDCAST_RECALL_MAXLEVEL = 6804;
        public const int SIG_DALI_BDCAST_GOTO_SCENE = 6805;
        public const int SIG_DALI_BDCAST_STORE_CURRLVL_ASSCENE = 6806;
        public const int SIG_DALI_BDCAST_CLEARREMOVE_SCENE = 6807;
        public const int SIG_DALI_BDCAST_SET_FADETIME = 6808;
        public const int SIG_DALI_BDCAST_SET_FADERATE = 6809;
        public const int SIG_DALI_BDCAST_SET_MINLVL = 6810;
        public const int SIG_DALI_BDCAST_SET_MAXLEVEL = 6811;
        public const int SIG_DALI_BDCAST_SET_POWERON_LVL = 6812;
        public const int SIG_DALI_BDCAST_SET_SYSFAILURE_LVL = 6813;
        public const int SIG_DALI_BDCAST_SET_V4MULTICMD = 6814;
        public const int SIG_DALI_BDCAST_BURNINTIME_STATUS = 6815;
        public const int SIG_DALI_BDCAST_BURNINTIME = 6816;

        /// <summary>
        /// The 6900 block lists readable values first (6900–6909) and then their setter
        /// counterparts in the same order (6910–6918). Mode through target SA each have a matching
        /// SET entry.
        /// </summary>
        public const int SIG_DALI_BI_STATUS = 6900;
        public const int SIG_DALI_BI_MODE = 6901;
        public const int SIG_DALI_BI_SWITCH_CONFIG = 6902;
        public const int SIG_DALI_BI_SWITCH_LEVEL = 6903;
        public const int SIG_DALI_BI_SWITCH_SCENE = 6904;
        public const int SIG_DALI_BI_DIMMER_STEPMODE = 6905;
        public const int SIG_DALI_BI_DIMMER_STEPTIME = 6906;
        public const int SIG_DALI_BI_TARGET_MODE = 6907;
        public const int SIG_DALI_BI_TARGET_GROUP = 6908;
        public const int SIG_DALI_BI_TARGET_SA = 6909;
        public const int SIG_DALI_BI_SET_MODE = 6910;
        public const int SIG_DALI_BI_SET_SWITCH_CONFIG = 6911;
        public const int SIG_DALI_BI_SET_SWITCH_LEVEL = 6912;
        public const int SIG_DALI_BI_SET_SWITCH_SCENE = 6913;
        public const int SIG_DALI_BI_SET_DIMMER_STEPMODE = 6914;
        public const int SIG_DALI_BI_SET_DIMMER_STEPTIME = 6915;
        public const int SIG_DALI_BI_SET_TARGET_MODE = 6916;
        public const int SIG_DALI_BI_SET_TARGET_GROUP = 6917;
        public const int SIG_DALI_BI_SET_TARGET_SA = 6918;

        #endregion DALI constants

        /// <summary>
        /// These two objects must hold lists of equal length. Almost every method here indexes
        /// MbsObjects[i] and _dlObjects[i] with the same i.
        /// </summary>
        QuameTix.Protocols.MB.Internal.InternalMbs mInternal;
        QuameTix.Protocols.DALI.External.ExternalDali mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";

        /// <summary>
        /// UpdateProjectLicense changes limits only while this is 0, which is the default value of
        /// an int field.
        /// </summary>
        int licenseType;

        SelroTor.V6CommObject _mComm;

        public override CompId CompatibilityID
        {
            // The same project class reports a different compatibility ID depending on the OEM
            // code in JalvirixOem.Code at the time the property is read.
            get
            {
                if (JalvirixOem.Code == OemCode.DALLETRO)
                {
                    return CompId.IBOX_MBTCP_DALI_i;
                }
                else
                {
                    return CompId.IBOX_MBS_DALI;
                }
            }
        }
        /// <summary>
        /// The private forwarding handlers below invoke these events directly, so each one needs a
        /// subscriber by the time mInternal raises the event it is mapped to.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler StopUpdateSignalsGridView;
        public override event EventHandler AutoEnumColMainHandler;

        /// <summary>
        /// The base constructor runs first. The MBS side is then built with false as its first
        /// argument, and its three events are wired to forwarders. The DALI side receives the
        /// internal protocol value, so it knows which protocol it is paired with.
        /// </summary>
        public JalvirixProjectMbsDali(Internal_Protocol _internal, External_Protocol _external, bool initializeForm = true) : base(_internal, _external, initializeForm)
        {
            mInternal = new QuameTix.Protocols.MB.Internal.InternalMbs(false, initializeForm);
            mInternal.UpdateSignalsGridViewInternal += new EventHandler(UpdateSignals);
            mInternal.UpdateObjectInDataGridView += new EventHandler(UpdateThisSignal);
            mInternal.AutoEnumRegistersHandler += new EventHandler(AutoEnumRegistersHandler);

            _externalProtocol = _external;
            _internalProtocol = _internal;

            mExternal = new QuameTix.Protocols.DALI.External.ExternalDali(_internal, initializeForm);
            OemCodes.Add((int)JalvirixOem.Code);

        }

        /// <summary>
        /// XML loading is delegated separately to each side. Index pairing holds only if both
        /// halves list their objects in the same order.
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
        /// Saving mirrors loading: each side writes its own XML, given the same xDoc.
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
        /// XBL node creation is left to each protocol object. Any enabled-list preparation they
        /// need comes from PreXBLActions.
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
        /// Runs before XBL generation and rebuilds the enabled lists from scratch. Any exception is
        /// logged and reported as false through messageError. In that case the enabled lists may be
        /// only partly rebuilt.
        /// </summary>
        public override bool PreXBLActions(out string messageError)
        {
            messageError = "";
            try
            {
                // All three lists are reset, so repeated calls never keep entries from a previous
                // run.
                mInternal.EnabledMbsObjects = new List<MbsObject>();
                mExternal._enabledDlbjects = new List<DaliObject>();
                mExternal._enabledDLECG = new List<List<DaliEcg>>();

                // _dlObjects is indexed with the MBS index, so a shorter DALI list throws here and
                // the method returns false. A pair is kept only when the MBS object is enabled and
                // the DALI device is valid.
                for (int i = 0; i < mInternal.MbsObjects.Count; i++)
                {
                    if (mInternal.MbsObjects[i].isEnabled && mExternal.IsValidDevice(mExternal._dlObjects[i]))
                    {
                        MbsObject tempMbsObject = new MbsObject(mInternal.MbsObjects[i]);
                        // Both enabled lists grow together, so externalID is the position of the
                        // paired DALI entry in _enabledDlbjects. For example, source indexes 0, 2
                        // and 5 get externalIDs 0, 1 and 2.
                        tempMbsObject.externalID = (short)mInternal.EnabledMbsObjects.Count;
                        mInternal.EnabledMbsObjects.Add(tempMbsObject);
                        mExternal._enabledDlbjects.Add(mExternal._dlObjects[i]);
                    }
                }

                //Order EnabledMbsObjects in buffer order
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.bit).ToList();
                // LINQ OrderBy is stable, so sorting by bit and then by address gives address
                // order with bits ascending inside each address. For example, (10,3), (5,0),
                // (10,1) becomes (5,0), (10,1), (10,3).
                mInternal.EnabledMbsObjects = mInternal.EnabledMbsObjects.OrderBy(x => x.address).ToList();

                //Change EnabledMbsObjects.index for MbsObjects order in buffer
                for (int i = 0; i < mInternal.EnabledMbsObjects.Count; i++)
                {
                    // After the sort, externalID still points into _enabledDlbjects. Each DALI
                    // entry gets the MBS entry's new sorted position i as its own externalID, so
                    // the two lists reference each other.
                    int tempExtId = mInternal.EnabledMbsObjects[i].externalID;
                    if (tempExtId != -1)
                    {
                        DaliObject tempDlObject = new DaliObject(mExternal._enabledDlbjects[tempExtId]);
                        tempDlObject.externalID = (short)i;
                        mExternal._enabledDlbjects[tempExtId] = tempDlObject;
                    }
                }

                // Conversions are built after the sort, so MBS conversion IDs are assigned in
                // buffer order, before any DALI ones.
                CreateConversionsTable();

                //Clean the ports with disabled objects
                for (int i = 0; i < mExternal._portsList.Count; i++)
                {
                    // This list collects the port's kept ECGs in their original order. Its count
                    // before each Add becomes the new compacted index.
                    List<DaliEcg> tmpDaliEcgList = new List<DaliEcg>();

                    for (int e = 0; e < mExternal._portsList[i].ecgList.Count; e++)
                    {
                        // Only enabled ECGs with an address other than -1 are kept. Any others are
                        // dropped from the per-port list.
                        if (mExternal._portsList[i].ecgList[e].enabled && mExternal._portsList[i].ecgList[e].addr != -1)
                        {
                            for (int o = 0; o < mExternal._enabledDlbjects.Count; o++)
                            {
                                // A DALI entry is renumbered only when both its ecgIndex equals
                                // this ECG's idx and its portIndex equals this port's index. For
                                // example, if idx 0 is dropped and idx 1 is kept, entries with
                                // ecgIndex 1 on this port become 0.
                                if (mExternal._enabledDlbjects[o].ecgIndex == mExternal._portsList[i].ecgList[e].idx)
                                {
                                    if (mExternal._enabledDlbjects[o].portIndex == mExternal._portsList[i].index)
                                    {
                                        DaliObject tempDaliObject = new DaliObject(mExternal._enabledDlbjects[o]);
                                        tempDaliObject.ecgIndex = tmpDaliEcgList.Count;
                                        mExternal._enabledDlbjects[o] = tempDaliObject;
                                    }
                                }
                            }
                            tmpDaliEcgList.Add(mExternal._portsList[i].ecgList[e]);
                        }
                    }

                    // One list is added per port in _portsList order, even when it is empty. This
                    // keeps _enabledDLECG[p] aligned with _portsList[p].
                    mExternal._enabledDLECG.Add(tmpDaliEcgList);
                }

                //Change MbsObject.externalID to the DALI external ID
                for (int i = 0; i < mInternal.EnabledMbsObjects.Count; i++)
                {
                    // At this point externalID still holds the _enabledDlbjects index set during
                    // filtering. The sort does not change it, so it can still find the paired DALI
                    // entry.
                    MbsObject tmpMbsObject = new MbsObject(mInternal.EnabledMbsObjects[i]);
                    DaliObject tmpDaliObject = new DaliObject(mExternal._enabledDlbjects[tmpMbsObject.externalID]);
                    // The channel is looked up with portIndex used as a position in _portsList, so
                    // port indexes must match list positions. After this line the MBS externalID
                    // is no longer a list index.
                    tmpMbsObject.externalID = JalvirixDali.ConstructDaliExternalID(tmpDaliObject, mExternal._portsList[tmpDaliObject.portIndex].channelID);
                    mInternal.EnabledMbsObjects[i] = tmpMbsObject;
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                messageError = Properties.Resources.error_preXBLActions;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Rebuilds activeConversions from scratch and takes the current remappings as active.
        /// Conversion ID 255 marks an object with no filters and no operations.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = mRemappings;

            for (int i = 0; i < mInternal.EnabledMbsObjects.Count; i++)
            {
                int conversionId = 255;
                if (mInternal.EnabledMbsObjects[i].filterIDs.Count > 0 || mInternal.EnabledMbsObjects[i].operationIDs.Count > 0)
                {
                    // CreateConversionList is given the shared activeConversions list and returns
                    // the ID to store. MBS objects are processed first, so their entries come
                    // before the DALI ones.
                    conversionId = JalvirixConversion.CreateConversionList(mInternal.EnabledMbsObjects[i].filterIDs, mInternal.EnabledMbsObjects[i].operationIDs, mFilters, mOperations, activeConversions);
                }
                MbsObject tempMbsObject = new MbsObject(mInternal.EnabledMbsObjects[i]);
                tempMbsObject.conversionID = (short)conversionId;
                mInternal.EnabledMbsObjects[i] = tempMbsObject;
            }

            for (int i = 0; i < mExternal._enabledDlbjects.Count; i++)
            {
                int conversionId = 255;

                if (mExternal._enabledDlbjects[i].filterIDs.Count > 0 || mExternal._enabledDlbjects[i].operationIDs.Count > 0)
                {
                    // Each DALI entry follows the same rule: the 255 default unless it has at
                    // least one filter or operation.
                    conversionId = JalvirixConversion.CreateConversionList(mExternal._enabledDlbjects[i].filterIDs, mExternal._enabledDlbjects[i].operationIDs,
                                                                          mFilters, mOperations, activeConversions);
                }

                DaliObject tempDaliObject = new DaliObject(mExternal._enabledDlbjects[i]);
                tempDaliObject.conversionID = (short)conversionId;
                mExternal._enabledDlbjects[i] = tempDaliObject;
            }
        }

        public override bool PostXBLActions(out string messageError)
        {
            messageError = "";
            return true;
        }

        /// <summary>
        /// Only element 3 of the XBL info is used, and it is cast to XblNode. A shorter list or a
        /// different element type throws, and the method logs the error and returns false.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XblElement> XBLInfo)
        {
            try
            {
                mExternal.UpdateParametersFromXBL((XblNode)XBLInfo[3]);
                return true;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError(e);
                return false;
            }
        }

        /// <summary>
        /// Returns true with a warning message only when a device is connected, its compID converts
        /// to 39, and the internal Media setting is not 1. A null device or any other ID returns
        /// false.
        /// </summary>
        internal override bool CheckLowLimitations(DiscoveredDevice connectedDevice, ref string message)
        {
            if (connectedDevice != null)
            {
                if (Convert.ToInt32(connectedDevice.compID) == 39)
                {
                    if ((mInternal.Media != 1))
                    {
                        message = Properties.Resources.message_low_mbs;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Convert.ToInt32 turns a null string into 0, which falls to the default branch, while a
        /// non-numeric string throws here. Every branch makes objects unlimited (-1) with 64 ECGs.
        /// Only 64 and 128 set the port count (1 and 2), and any other value leaves maxPorts as it
        /// was.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            switch (Convert.ToInt32(appLicense))
            {
                case 64:
                    if (licenseType == 0)
                    {
                        mInternal.MaxObjects = -1;
                        mExternal.maxObjects = -1;
                        mExternal.maxECG = 64;
                        mExternal.maxPorts = 1;
                    }
                    break;
                case 128:
                    if (licenseType == 0)
                    {
                        mInternal.MaxObjects = -1;
                        mExternal.maxObjects = -1;
                        mExternal.maxECG = 64;
                        mExternal.maxPorts = 2;
                    }
                    break;
                default:
                    if (licenseType == 0)
                    {
                        mInternal.MaxObjects = -1;
                        mExternal.maxObjects = -1;
                        mExternal.maxECG = 64;
                    }
                    break;
            }
        }

        /// <summary>
        /// Indexes 1–3 set the same fixed object limit on both sides and leave ECG and port limits
        /// unchanged. Index 0 or any unknown index makes objects unlimited and, when a device
        /// license is given, reapplies the port and ECG limits from it.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            switch (selectedIndex)
            {
                case 1:   //100
                    mInternal.MaxObjects = 100;
                    mExternal.maxObjects = 100;
                    break;
                case 2:   //500
                    mInternal.MaxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 3:   //3000
                    mInternal.MaxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;
                case 0:   //Unlimited
                default:
                    mInternal.MaxObjects = -1;
                    mExternal.maxObjects = -1;
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts enabled MBS objects only. Unlike PreXBLActions, it does not check the DALI
        /// device, so this number can be higher than the number of pairs written to XBL.
        /// </summary>
        public override int GetActiveSignals()
        {
            int objectsEnabled = 0;

            foreach (MbsObject tmpObject in mInternal.MbsObjects)
            {
                if (tmpObject.isEnabled)
                    objectsEnabled++;
            }

            return objectsEnabled;
        }

        /// <summary>
        /// A result of -1 means no limit, as set by the license methods.
        /// </summary>
        public override int GetMaxSignals()
        {
            return mInternal.MaxObjects;
        }

        /// <summary>
        /// Uses the same license codes as UpdateProjectLicense: 64 is one channel, 128 is two, and
        /// anything else is shown as "-".
        /// </summary>
        internal static string GetLicenseComment(string appLicense)
        {
            string comment;
            switch (Convert.ToInt32(appLicense))
            {
                case 64:
                    comment = "Channel A";
                    break;
                case 128:
                    comment = "Channel A + Channel B";
                    break;
                default:
                    comment = "-";
                    break;
            }
            return comment;
        }
        /// <summary>
        /// Passes an empty string as sender instead of the internal protocol object.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            UpdateSignalsGridView("", e);
        }
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The sender must be a CellModificationModel, or the cast throws InvalidCastException.
            CellModificationModel row = (CellModificationModel)sender;
            UpdateThisSignalGridView(row, e);
        }
        /// <summary>
        /// Passes the original sender unchanged, unlike the other forwarders.
        /// </summary>
        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        /// <summary>
        /// Raises UpdateNeedSave with an empty-string sender, in the same style as UpdateSignals.
        /// </summary>
        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave("", e);
        }


        /// <summary>
        /// Cell 0 holds a 1-based object number, so the value 3 maps to MbsObjects[2]. Only fixed
        /// objects are changed, and non-fixed rows are returned untouched with nothing unlocked.
        /// The method edits and returns the same row object it was given.
        /// </summary>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            int mbsIndex = (Convert.ToInt32(dataGridViewRow.Cells[0].Value)) - 1;

            if (mInternal.MbsObjects[mbsIndex].isFixed)
            {
                //Set not Editable definition cells for Fixed objects
                dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_LENBITS].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_FORMAT].ReadOnly = true;

                // The address of a fixed object stays editable only in address modes other than
                // FIXED and V4_COMP.
                if (mInternal.AddressMode == MBSAddressMode.FIXED || mInternal.AddressMode == MBSAddressMode.V4_COMP)
                {
                    dataGridViewRow.Cells[mInternal.COL_ADDRESS].ReadOnly = true;
                }
                else
                {
                    dataGridViewRow.Cells[mInternal.COL_ADDRESS].ReadOnly = false;
                }

                dataGridViewRow.Cells[mInternal.COL_BIT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.COL_RW].ReadOnly = true;

                //Set not Editable definition cells for Received Object
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;

                // External cells come after all internal cells in the row, so each external column
                // index is offset by mInternal.columnsCount.
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_PORT].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_ECG].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_TRIGPOLL].ReadOnly = true;
            }

            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one row per MBS object from internal cells, then external cells, then two
        /// conversion cells when conversions are enabled. On any exception rows is null and the
        /// message includes the exception text.
        /// </summary>
        public override bool PopulateSignalsGridView(out List<DataGridViewRow> rows, out string errorMessage)
        {
            errorMessage = ""; //Return code should control the errors
            List<DataGridViewRow> result = new List<DataGridViewRow>(); //Full list of rows to update the gridview

            try
            {
                // The loop runs to ObjectsCount but also indexes _dlObjects and MbsObjects, so all
                // three counts must agree.
                for (int i = 0; i < mInternal.ObjectsCount; i++)
                {
                    //Creating full list of cells for a new row
                    DataGridViewRow row = new DataGridViewRow();
                    mInternal.PopulateRow(ref row, i, false);
                    mExternal.PopulateRow(ref row, i);

                    if (ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref row, i);
                    }

                    Color itemColor;
                    // Text color comes from the DALI side only: text is grayed when the DALI
                    // device is not enabled, whatever the MBS state.
                    if (!mExternal.IsEnabledDevice(mExternal._dlObjects[i]))
                    {
                        itemColor = JalvirixColors.FORE_CELL_DISABLED;
                    }
                    else
                    {
                        itemColor = JalvirixColors.FORE_CELL_ENABLED;
                    }

                    foreach (var tmpCell in row.Cells)
                    {
                        // Background priority is general, then virtual, then cell 1 read as true.
                        // If none apply, the cell keeps whatever back color the PopulateRow calls
                        // gave it.
                        if (mInternal.MbsObjects[i].isGeneral)
                            ((DataGridViewCell)tmpCell).Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        else if (mInternal.MbsObjects[i].isVirtual)
                            ((DataGridViewCell)tmpCell).Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        else if (Convert.ToBoolean(row.Cells[1].Value) == true)
                            ((DataGridViewCell)tmpCell).Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;

                        ((DataGridViewCell)tmpCell).Style.ForeColor = itemColor;
                    }

                    //Add row to result list
                    result.Add(row);
                    ApplyRowVisualization(row, i);

                    // The row is already in result, but CheckThisRowSpecific changes and returns
                    // that same object, so its read-only settings still apply to the listed row.
                    row = CheckThisRowSpecific(row, -1, result.Count - 1); //Specific actions for MAPS
                }
            }
            catch (Exception e)
            {
                errorMessage = Properties.Resources.message_errorDataGrid + e.Message;
                rows = null;
                return false;
            }

            rows = result;
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// Appends two cells: a text cell with the conversion summary, and a button cell reading
        /// "Enabled" when either side has filters or operations and "-" otherwise.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell converter = new DataGridViewTextButtonCell();

            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = "";

            converter = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = (object o, TextButton.TextButtonEventArgs e) =>
                {
                    // The edit control sits two levels below the grid, so Parent.Parent is cast to
                    // DataGridView.
                    Control senderControl = (Control)o;
                    DataGridViewCell cell0 = ((DataGridView)senderControl.Parent.Parent).SelectedCells[0];
                    // The captured i is overwritten from the selected row's object number, so the
                    // dialog edits the object in the currently selected row. Rows[i] then assumes
                    // grid row order equals object order.
                    i = Convert.ToInt32(cell0.OwningRow.Cells[0].Value) - 1;
                    //Go back up to cell "Signal parameters"
                    DataGridViewCell actualCell = ((DataGridView)senderControl.Parent.Parent).Rows[i].Cells[cell0.ColumnIndex - 1];

                    ConversionObject internalObject = JalvirixConversion.GetConversionObject(mInternal.MbsObjects[i]);
                    ConversionObject externalObject = JalvirixConversion.GetConversionObject(mExternal._dlObjects[i]);

                    using (frmSelectConversion frmSelectConv = new frmSelectConversion(mFilters, mOperations, internalObject, externalObject, Internal_Protocol.MBS, External_Protocol.DALI))
                    {
                        frmSelectConv.ShowDialog();
                        // Both sides' conversions are replaced only when the dialog saves. The
                        // summary is cleared and the button reset to "-" when both sides end up
                        // empty. e.Handled is set even if the dialog is cancelled.
                        if (frmSelectConv.saveResults)
                        {
                            mInternal.MbsObjects[i] = JalvirixConversion.ReplaceConversions(mInternal.MbsObjects[i], frmSelectConv.InternalObject);
                            mExternal._dlObjects[i] = JalvirixConversion.ReplaceConversions(mExternal._dlObjects[i], frmSelectConv.ExternalObject);

                            if (frmSelectConv.InternalObject.filterIDs.Count != 0 || frmSelectConv.InternalObject.operationIDs.Count != 0 ||
                                frmSelectConv.ExternalObject.filterIDs.Count != 0 || frmSelectConv.ExternalObject.operationIDs.Count != 0)
                            {
                                actualCell.Value = JalvirixConversion.CreateStringFromConversions(frmSelectConv.InternalObject.filterIDs, frmSelectConv.InternalObject.operationIDs, 
                                                                                                 frmSelectConv.ExternalObject.filterIDs, frmSelectConv.ExternalObject.operationIDs);
                                e.Text = "Enabled";
                            }
                            else
                            {
                                actualCell.Value = "";
                                e.Text = "-";
                            }
                            UpdateNeedSave("", e);
                        }
                    }
                    e.Handled = true;
                }
            };

            if (mInternal.MbsObjects[i].filterIDs.Count != 0 || mInternal.MbsObjects[i].operationIDs.Count != 0 ||
                mExternal._dlObjects[i].filterIDs.Count != 0 || mExternal._dlObjects[i].operationIDs.Count != 0)
            {
                cell.Value = JalvirixConversion.CreateStringFromConversions(mInternal.MbsObjects[i].filterIDs, mInternal.MbsObjects[i].operationIDs, 
                                                                           mExternal._dlObjects[i].filterIDs, mExternal._dlObjects[i].operationIDs);
                converter.Value = "Enabled";
            }
            else
            {
                converter.Value = "-";
            }

            row.Cells.Add(cell);
            row.Cells.Add(converter);

            // Virtual objects get a read-only button, so their conversions cannot be edited from
            // the grid.
            if (mInternal.MbsObjects[i].isVirtual)
                converter.ReadOnly = true;
        }

        /// <summary>
        /// Splits the edited row in two: the first GetInternalCols().Count cells go to the MBS
        /// side, and the next GetExternalCols().Count cells go to the DALI side. Any conversion
        /// cells after these are not read, because the button handler has already stored them.
        /// </summary>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow newDataRow = new DataGridViewRow();

            int objectIndex = (Convert.ToInt32(oldDataRow.Cells[0].Value)) - 1;

            //Details of first page
            for (int i = 0; i < mInternal.GetInternalCols().Count; i++)
            {

                DataGridViewCell newCell;
                // A WinForms cell can belong to only one row, so a clone is added to the new row
                // and its value is copied over separately.
                newCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                newCell.Value = oldDataRow.Cells[i].Value;
                newDataRow.Cells.Add(newCell);
            }

            mInternal.SaveThisRow(newDataRow, objectIndex);

            //---------------------------
            //Details of second page
            newDataRow = new DataGridViewRow();

            for (int i = mInternal.GetInternalCols().Count; i < (mInternal.GetInternalCols().Count + mExternal.GetExternalCols().Count); i++)
            {
                DataGridViewCell newCell;
                newCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                newCell.Value = oldDataRow.Cells[i].Value;
                newDataRow.Cells.Add(newCell);
            }

            mExternal.SaveThisRow(newDataRow, objectIndex);
        }

        /// <summary>
        /// Removes the same index from both lists so the pairing stays intact, then refreshes both
        /// counts.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal.MbsObjects.RemoveAt(index);
            mExternal._dlObjects.RemoveAt(index);
            mInternal.ObjectsCount = mInternal.MbsObjects.Count;
            mExternal.objectsCount = mExternal._dlObjects.Count;

            // Renumbers every remaining object so configID and externalID equal its list position.
            // For example, deleting index 1 of four moves the old 2 and 3 to 1 and 2.
            // PreXBLActions later rewrites externalID on its enabled entries.
            for (int i = 0; i < mInternal.MbsObjects.Count; i++)
            {
                MbsObject tmpObject = new MbsObject(mInternal.MbsObjects[i]);
                tmpObject.configID = (short)i;
                tmpObject.externalID = (short)i; //Single device, External is same as configID
                mInternal.MbsObjects[i] = tmpObject;
            }

            for (int i = 0; i < mExternal._dlObjects.Count; i++)
            {
                DaliObject tmpObject = new DaliObject(mExternal._dlObjects[i]);
                tmpObject.configID = (short)i;
                tmpObject.externalID = (short)i;
                mExternal._dlObjects[i] = tmpObject;
            }
        }
    }
}
