/*
 * Joins a BACnet server side (mInternal) and an SM bus side (mExternal) into one project, keeping
 * two parallel lists in which list index, configID and grid row all name the same signal pair.
 * Unit and outdoor-unit edits from the SM form delete, insert and renumber pairs in both lists at
 * once, and grid rows are built from those pairs and saved back to them. Before deployment
 * PreXBLActions collects the active pairs, sorts and cross-links their IDs, and builds the
 * conversion, alarm and state tables; PostXBLActions restores configID order afterwards.
 * Diagnostics parse and build text lines prefixed "0BS:" for BACnet and "1SM:" for SM.
 */
using FileDlgExtenders;
using QuameTix.Properties;
using QuameTix.V2;
using MetroFramework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace QuameTix
{
    /// <summary>
    /// Each grid row is one pair, mInternal._bacObjects[i] and mExternal._smObjects[i], with
    /// configID equal to i on both sides. Every method that inserts, deletes or moves objects
    /// changes both lists together and renumbers configIDs, so that index, configID and grid row
    /// keep agreeing.
    /// </summary>
    class JalvirixProjectBACnetSM : JalvirixProject
    {
        #region Events

        /// <summary>
        /// Asks the host to rebuild the whole signal grid; the relay methods below raise it with
        /// string.Empty as sender instead of the original source.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        /// <summary>
        /// Raised with a CellModification as sender so the host can refresh a single row or cell
        /// instead of the whole grid.
        /// </summary>
        public override event EventHandler UpdateThisSignalGridView;
        /// <summary>
        /// Raised after any change that should mark the project as unsaved; many handlers here
        /// raise it even when only one field changed.
        /// </summary>
        public override event EventHandler UpdateNeedSave;
        /// <summary>
        /// Raised by AutoEnumRegistersHandler with the sender and arguments it received, unchanged.
        /// </summary>
        public override event EventHandler AutoEnumColMainHandler;

        #endregion

        #region Properties
        // SM-BACnet NetManager signals

        // Global signals
        private const int SIG_BAC_SM_GLOBAL_ONOFF = 0;                          //BO - On/Off (all units)
        /// <summary>
        /// The global constants 0 to 7 number the broadcast (all units) signals. They only have
        /// meaning for objects whose unitID and OUid are both -1, and
        /// CreateSignalsWithParamsBroadcast creates them in this order at configIDs 0 to 7.
        /// </summary>
        private const int SIG_BAC_SM_GLOBAL_MODE = 1;                           //MO - Mode (all units)
        private const int SIG_BAC_SM_GLOBAL_FANSPEED = 2;                       //MO - FanSpeed (all units)
        private const int SIG_BAC_SM_GLOBAL_VANEPOS = 3;                        //BO - Vane position swing (all units)
        private const int SIG_BAC_SM_GLOBAL_SETPOINT = 4;                       //AO - Temperature Setpoint (all units)
        private const int SIG_BAC_SM_GLOBAL_VENT = 5;                           //BO - Vent. On/Off (all units)
        private const int SIG_BAC_SM_GLOBAL_HOTWATER = 6;                       //BO - Hot Water On/Off (all units)
        /// <summary>
        /// The only broadcast signal created as an input (BI); the other seven broadcast signals
        /// are outputs.
        /// </summary>
        private const int SIG_BAC_SM_GLOBAL_OU_ADDR_ERR = 7;                    //BI - OU Addressing Error

        // Signal specific signals (values taken from SM_ACN_BAC file definition)
        private const int SIG_BAC_SM_OU_COMMERR = 0;                            //BI - X - Communication_Error_OU
        /// <summary>
        /// Per-unit signal numbers restart at 0 and overlap both the global set and
        /// SIG_BAC_SM_OU_COMMERR, so a number must be read in context. Unit objects use this table,
        /// OU objects use 0 for their single signal, and broadcast objects use the global table.
        /// </summary>
        private const int SIG_BAC_SM_ONOFF_S = 0;                               //BI - X - On/Off_S
        /// <summary>
        /// Names ending in _S are status objects read from the unit (BI, AI, MI), and names ending
        /// in _C are command objects written to it (BO, AO, MO); most features get one of each.
        /// </summary>
        private const int SIG_BAC_SM_ONOFF_C = 1;                               //BO - X - On/Off_C
        private const int SIG_BAC_SM_MODE_IUAHU_S = 2;                          //MI - X - Mode IU/AHU_S              
        private const int SIG_BAC_SM_MODE_HE_S = 3;                             //MI - X - Mode HE_S                   
        private const int SIG_BAC_SM_MODE_EHSERVPLUS_S = 4;                     //MI - X - Mode EHS/ERV+_S                
        private const int SIG_BAC_SM_MODE_CHL_S = 5;                            //MI - X - Mode CHILLER_S                   
        private const int SIG_BAC_SM_MODE_IUAHU_C = 6;                          //MO - X - Mode IU/AHU_C                
        private const int SIG_BAC_SM_MODE_HE_C = 7;                             //MO - X - Mode HE_C                 
        private const int SIG_BAC_SM_MODE_EHSERVPLUS_C = 8;                     //MO - X - Mode EHS/ERV+_C                
        private const int SIG_BAC_SM_MODE_CHL_C = 9;                            //MO - X - Mode CHILLER_C               
        /// <summary>
        /// Besides naming a BACnet signal, this value and several others in the table are reused in
        /// CreateSignalsWithParams as plain numbers for the SM-side argument. For example, 10 and
        /// 11 appear there for the chiller slave-error pair.
        /// </summary>
        private const int SIG_BAC_SM_SETPOINT_S = 10;                           //AI - X - Setpoint_S              
        private const int SIG_BAC_SM_SETPOINT_C = 11;                           //AO - X - Setpoint_C                 
        private const int SIG_BAC_SM_FANSPEED_S = 12;                           //MI - X - FanSpeed_S                
        private const int SIG_BAC_SM_FANSPEED_C = 13;                           //MO - X - FanSpeed_C               
        private const int SIG_BAC_SM_AIRDIRECTIONUD_S = 14;                     //BI - X - Vane position swing_S              
        private const int SIG_BAC_SM_AIRDIRECTIONUD_C = 15;                     //BO - X - Vane position swing_C              
        /// <summary>
        /// Room temperature has only a status object; this table has no command counterpart for it.
        /// </summary>
        private const int SIG_BAC_SM_ROOMTEMP = 16;                             //AI - X - Room_Temperature                
        private const int SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_S = 17;             //AI - X - Disch.Setpoint Cool IU_S               
        private const int SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C = 18;             //AO - X - Disch.Setpoint Cool IU_C                
        private const int SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S = 19;            //AI - X - Disch.Setpoint Cool AHU_S              
        private const int SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C = 20;            //AO - X - Disch.Setpoint Cool AHU_C             
        private const int SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_S = 21;             //AI - X - Disch.Setpoint Heat IU_S            
        private const int SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_C = 22;             //AO - X - Disch.Setpoint Heat IU_C             
        private const int SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_S = 23;            //AI - X - Disch.Setpoint Heat AHU_S              
        private const int SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C = 24;            //AO - X - Disch.Setpoint Heat AHU_C              
        private const int SIG_BAC_SM_DISCH_SETPOINT_CURRTEMP = 25;              //AI - X - Disch. Current Temp.               
        /// <summary>
        /// Created for every unit type, unlike most of these signals, which depend on the unit
        /// type.
        /// </summary>
        private const int SIG_BAC_SM_UNITERRORCODE = 26;                        //AI - X - Unit Error code               
        private const int SIG_BAC_SM_ERROR_SLAVE_CHILLER = 27;                  //AI - X - Error Slave Chiller Unit               
        private const int SIG_BAC_SM_SLAVE_CHILLER_INERROR = 28;                //AI - X - Slave Chiller in Error               
        private const int SIG_BAC_SM_FILTERSIGN = 29;                           //BI - X - FilterSign               
        private const int SIG_BAC_SM_FILTERRESET = 30;                          //BO - X - FilterReset              
        /// <summary>
        /// Communication status, the RC restriction pair and unit type are also created for every
        /// unit type.
        /// </summary>
        private const int SIG_BAC_SM_COMMSTATUS = 31;                           //MI - X - Communication Status               
        private const int SIG_BAC_SM_RCRESTRICTION_S = 32;                      //BI - X - RC Restriction_S           
        private const int SIG_BAC_SM_RCRESTRICTION_C = 33;                      //BO - X - RC Restriction_C            
        private const int SIG_BAC_SM_BUZZERSOUND = 34;                          //BO - X - Buzzer Sound               
        private const int SIG_BAC_SM_UNIT_TYPE = 35;                            //MI - X - Unit type                
        private const int SIG_BAC_SM_HOTWATER_ONOFF_S = 36;                     //BI - X - HotWater On/Off_S                
        private const int SIG_BAC_SM_HOTWATER_ONOFF_C = 37;                     //BO - X - HotWater On/Off_C                
        private const int SIG_BAC_SM_HOTWATER_MODE_HEHT_S = 38;                 //MI - X - HotWater Mode HE/HT_S                
        private const int SIG_BAC_SM_HOTWATER_MODE_EHS_S = 39;                  //MI - X - HotWater Mode EHS_S                
        private const int SIG_BAC_SM_HOTWATER_MODE_HEHT_C = 40;                 //MO - X - HotWater Mode HE/HT_C             
        private const int SIG_BAC_SM_HOTWATER_MODE_EHT_C = 41;                  //MO - X - HotWater Mode EHS_C                
        private const int SIG_BAC_SM_HOTWATER_SETPOINT_HE_S = 42;               //AI - X - HotWater Setpoint HE_S                
        private const int SIG_BAC_SM_HOTWATER_SETPOINT_HT_S = 43;               //AI - X - HotWater Setpoint HT_S               
        private const int SIG_BAC_SM_HOTWATER_SETPOINT_EHS_S = 44;              //AI - X - HotWater Setpoint EHS_S            
        private const int SIG_BAC_SM_HOTWATER_SETPOINT_HE_C = 45;               //AO - X - HotWater Setpoint HE_C                
        private const int SIG_BAC_SM_HOTWATER_SETPOINT_HT_C = 46;               //AO - X - HotWater Setpoint HT_C                
        private const int SIG_BAC_SM_HOTWATER_SETPOINT_EHS_C = 47;              //AO - X - HotWater Setpoint EHS_C              
        private const int SIG_BAC_SM_HOTWATER_CURRTEMP = 48;                    //AI - X - HotWater Current Temp.             
        private const int SIG_BAC_SM_WATERIN_TEMP = 49;                         //AI - X - WaterIn Temperature             
        private const int SIG_BAC_SM_WATEROUT_TEMP = 50;                        //AI - X - WaterOut Temperature              
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_HE_S = 51;               //AI - X - WaterOut Setpoint HE_S             
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_HT_S = 52;               //AI - X - WaterOut Setpoint HT_S              
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_EHS_S = 53;              //AI - X - WaterOut Setpoint EHS_S            
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_S = 54;            //AI - X - WaterOut Setpoint CHILL_S             
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_HE_C = 55;               //AO - X - WaterOut Setpoint HE_C                
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_HT_C = 56;               //AO - X - WaterOut Setpoint HT_C                
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_EHS_C = 57;              //AO - X - WaterOut Setpoint EHS_C             
        private const int SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_C = 58;            //AO - X - WaterOut Setpoint CHILL_C             
        private const int SIG_BAC_SM_WATEROUT_AVERAGE_TEMP = 59;                //AI - X - Water Out Average Temp.            
        private const int SIG_BAC_SM_VENT_ONOFF_S = 60;                         //BI - X - Vent. On/Off_S             
        private const int SIG_BAC_SM_VENT_ONOFF_C = 61;                         //BO - X - Vent. On/Off_C              
        private const int SIG_BAC_SM_VENT_MODE_S = 62;                          //MI - X - Vent. Mode_S              
        private const int SIG_BAC_SM_VENT_MODE_C = 63;                          //MO - X - Vent. Mode_C                
        private const int SIG_BAC_SM_VENT_FANSPEED_S = 64;                      //MI - X - Vent. FanSpeed_S              
        private const int SIG_BAC_SM_VENT_FANSPEED_C = 65;                      //MO - X - Vent. FanSpeed_C                

        #endregion

        #region Variables

        /// <summary>
        /// BACnet side of every pair. It holds _bacObjects, the enabled and sorted copies built for
        /// deployment, the network settings, and the state, notification class, calendar, scheduler
        /// and trend-log lists.
        /// </summary>
        InternalBacNet mInternal;
        /// <summary>
        /// SM side of every pair. It holds _smObjects, the unit list _unitList, and the enabled
        /// unit, OU and object lists that PreXBLActions rebuilds before deployment.
        /// </summary>
        ExternalSM mExternal;

        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXUNITS = "MAXUNITS";
        /// <summary>
        /// UpdateProjectLicense applies its tier table only while this equals
        /// licenseEnum.COMPATIBILITY; for any other value the limits are left as they are.
        /// </summary>
        private int licenseType;
        /// <summary>
        /// Snapshot of _bacObjects taken by ManageBinaryValues just before the binary-state dialog
        /// opens.
        /// </summary>
        private List<BACNetSrvObject> bacObjectsForRestore;

        public const int MAX_LENGTH_STATETEXT = 24;
        /// <summary>
        /// LoadInternalConfigOptions selects the first name-length option only when
        /// maxBacNameLength equals this value; any other length selects the second option.
        /// </summary>
        public const int MAX_LENGTH_STRING = 32; // if this value changes, change max length "name" setting in JalvirixBACnet.cs CreateBacNetObject
        public const int MAX_LENGTH_PWD = 20; // if this value changes, change max length "pwd" setting in frmInternalBacnet.cs InitializeInternalDatagridview()

        /// <summary>
        /// Communication object stored by InitializeComms. Until that method runs it is null, and
        /// LoadExternalConfigOptions passes whatever value it holds to the SM side.
        /// </summary>
        private SelroTor _mComm;

        #endregion

        public override CompID CompatibilityID
        {
            // Always reports SM_ACN_BAC. The empty setter discards any assigned value, so the
            // project type cannot be changed through this property.
            get { return CompID.SM_ACN_BAC; }
            set { }
        }

        /// <summary>
        /// Creates both protocol sides and relays the BACnet side's full-refresh, single-row and
        /// need-save events through this project's own events, so a host only has to subscribe
        /// here. The SM side's form events are hooked later, in LoadExternalForm.
        /// </summary>
        public JalvirixProjectBACnetSM(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            mInternal = new InternalBacNet(); // Create an instance of the internal mInternal
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.UpdateNeedSave += UpdateNeedSaveProtocol;

            // This list is separate from mInternal._bacObjectsForRestore, which the import method
            // uses for its own rollback.
            bacObjectsForRestore = new List<BACNetSrvObject>();
            mExternal = new ExternalSM();  // Create an instance of the external mExternal
            // The empty default OEM code is added to the oemCodes list inherited from the base
            // class.
            oemCodes.Add((int)DefaultOEM.EMPTY);
        }

        #region XML Functions
        ///////////////////////////////////////////////////////
        //  PARSE XML FILE
        ///////////////////////////////////////////////////////
        public override void ParseInternalProtocol(XmlNode node)
        {
            // XML loading and saving are passed straight to the side that owns the settings; this
            // class adds nothing to the nodes.
            mInternal.ParseProtocol(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocol(node);
        }
        
        /// <summary>
        /// node is taken by ref to match the base signature, but only its current value is passed
        /// on, and it is never reassigned here.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mInternal.GetXMLProtocol(node, xDoc);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        #endregion

        public override XBLNode CreateInternalXBLNode()
        {
            // XBL node creation for each side is delegated the same way as the XML methods above.
            return mInternal.CreateInternalXBLNode();
        }

        public override XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();
        }

        #region XBL Functions

        /// <summary>
        /// Builds the deployment view in a fixed order: collect the active pairs, sort the BACnet
        /// ones by objectID, build the objectID table, point each SM object at its table row, mount
        /// the units, build conversions, replace each BACnet externalID with the packed SM address,
        /// then build the alarm, fault and state tables. Each step reads what the step before it
        /// wrote, so the order cannot be changed freely.
        /// </summary>
        public override void PreXBLActions()
        {
            // clear internal lists

            mInternal._enabledBacObjects = new List<BACNetSrvObject>();
            // All enabled lists are replaced with new empty ones, so calling this method twice
            // does not pile up objects.
            mInternal._errorSignals = new List<BACNetSrvObject>();

            // clear external lists
            mExternal._enabledUnitList = new List<SMUnit>();
            mExternal._enabledOUUnits = new List<SM_OUUnit>();
            mExternal._enabledSMObjects = new List<SMObject>();

            // Because index i names the same pair in both lists, an active BACnet object and the
            // SM object at the same index always enter the enabled lists together and at the same
            // position.
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                if (mInternal._bacObjects[i].active)
                {
                    // enabledAuxTable
                    BACNetSrvObject tempBacObject = mInternal._bacObjects[i];
                    // Stores the pair's position in the enabled lists before the sort below breaks
                    // that alignment. Example: the third active pair gets externalID 2, and its SM
                    // object is _enabledSMObjects[2].
                    tempBacObject.externalID = (short)mInternal._enabledBacObjects.Count;
                    // With automatic naming, the name is regenerated from the SM partner's unitID,
                    // signalSpecIndex and OUid; unitID is used directly as an index into
                    // _unitList.
                    if (mInternal.autoBacName) tempBacObject.name = GetBACNameFromIndex(mExternal._smObjects[i].unitID, mExternal._smObjects[i].signalSpecIndex, mExternal._smObjects[i].OUid);                   
                    mInternal._enabledBacObjects.Add(tempBacObject);

                    mExternal._enabledSMObjects.Add(mExternal._smObjects[i]);
                }
            }

            // Sorting by objectID reorders only the BACnet enabled list. The SM enabled list keeps
            // its original order and is reached through the externalID saved above.
            mInternal._enabledBacObjects = mInternal._enabledBacObjects.OrderBy(x => x.objectID).ToList();

            mInternal.FillBacOnbjectAuxTable();  // receives objects sorted by objectID

            // Table rows with externalID -1 have no SM partner and are skipped; for the others,
            // the SM object records the table row it belongs to. Example: if row 5 holds
            // externalID 2, _enabledSMObjects[2].externalID becomes 5.
            for (int i = 0; i < mInternal._bacObjectIdTable.Count; i++)
            {
                int externalId = mInternal._bacObjectIdTable[i].externalID;
                if (externalId != -1)
                {
                    // Read, change, store back: this is required if SMObject is a struct, since
                    // changing the local copy alone would not update the list.
                    SMObject test = mExternal._enabledSMObjects[externalId];
                    test.externalID = (short)i;
                    mExternal._enabledSMObjects[externalId] = test;
                }
            }


            // Runs after the enabled SM objects are collected and before the loop below, which
            // looks up positions in _enabledUnitList and _enabledOUUnits; both lists were reset to
            // empty at the top of this method.
            mExternal.MountUnitsArray();

            // Conversions are built only for enabled objects, so inactive objects never receive a
            // conversion ID.
            CreateConversionsTable();  // creates the internal list "activeConversions" with the full conversion tables for internals and externals

            // Replaces each BACnet externalID, which still holds the SM partner's position, with
            // the packed SM address from ConstructSMExternalID. A unit object passes its relative
            // IU index, an OU object its relative OU index, and a broadcast object -1 for both.
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                BACNetSrvObject tempBacObject = mInternal._enabledBacObjects[i];
                // The SM partner must be read here, before externalID is overwritten a few lines
                // down, because this is the last use of the stored position.
                SMObject tempSMObject = mExternal._enabledSMObjects[tempBacObject.externalID];
                int iuIndex = -1;
                int ouIndex = -1;

                if (tempSMObject.unitID != -1)
                {
                    // unitID is tested first, so an object that has both a unit and an OU is
                    // treated as a unit object.
                    iuIndex = JalvirixSM.GetRelativeIUIndex(tempSMObject, mExternal._enabledUnitList);
                }
                else if (tempSMObject.OUid != -1)
                {
                    ouIndex = JalvirixSM.GetRelativeOUIndex(tempSMObject, mExternal._enabledOUUnits);
                }
                tempBacObject.externalID = JalvirixSM.ConstructSMExternalID(tempSMObject, iuIndex, ouIndex, false);
                mInternal._enabledBacObjects[i] = tempBacObject;
            }

            // NotificationClass process ID: to create and assign a new processID for each NC in XBL deployment

            mInternal.ncProcIdGenerator = 0;
            // The notification-class process ID counter is reset just before this call, so each
            // deployment numbers its classes from zero again.
            mInternal.CreateAlarmFaultTables();

            mInternal.CreateStatesTable();
        }

        /// <summary>
        /// Gives every enabled object on both sides a conversionID: 255 when it has neither filters
        /// nor operations, otherwise the ID returned by CreateConversionList, which receives the
        /// shared activeConversions list. activeConversions is replaced with a new empty list at
        /// the start of every run, and BACnet objects are handled before SM ones.
        /// </summary>
        private void CreateConversionsTable()
        {
            activeConversions = new List<Conversion>();
            activeMappings = mRemappings;
            for (int i = 0; i < mInternal._enabledBacObjects.Count; i++)
            {
                // 255 is the no-conversion marker on both sides; it fits in the short conversionID
                // field.
                int convId = 255;
                if (mInternal._enabledBacObjects[i].filterIDs.Count > 0 || mInternal._enabledBacObjects[i].operationIDs.Count > 0)
                {
                    convId = JalvirixConversion.CreateConversionList(mInternal._enabledBacObjects[i].filterIDs, mInternal._enabledBacObjects[i].operationIDs,
                                                                    mFilters, mOperations, activeConversions);

                }
                BACNetSrvObject temp = mInternal._enabledBacObjects[i];
                temp.conversionID = (short)convId;
                mInternal._enabledBacObjects[i] = temp;
            }

            for (int i = 0; i < mExternal._enabledSMObjects.Count; i++)
            {
                int convId = 255;
                if (mExternal._enabledSMObjects[i].filterIDs.Count > 0 || mExternal._enabledSMObjects[i].operationIDs.Count > 0)
                {
                    convId = JalvirixConversion.CreateConversionList(mExternal._enabledSMObjects[i].filterIDs, mExternal._enabledSMObjects[i].operationIDs,
                                                                    mFilters, mOperations, activeConversions);

                }
                SMObject temp = mExternal._enabledSMObjects[i];
                temp.conversionID = (short)convId;
                mExternal._enabledSMObjects[i] = temp;
            }
        }

        /// <summary>
        /// Only the BACnet list is re-sorted by configID. The SM list must already be in configID
        /// order for row i to keep naming the same pair on both sides.
        /// </summary>
        public override void PostXBLActions()
        {
            // order objects by configID so that config file order is the same as the object list
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
        }

        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            try
            {
                // XBLInfo element 2 is taken as the BACnet parameter node. A list that is too
                // short, an element of another type or any update failure is logged and reported
                // as false.
                mInternal.UpdateBACNetParametersFromXBL((XBLNode)XBLInfo[2]);
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                return false;
            }
            return true;
        }
        

        #endregion

        #region Project License methods

        /// <summary>
        /// Parses the license number as a tier and sets the SM unit limit and both object limits,
        /// but only for compatibility licenses. Example: "8" gives 8 units and 500 objects per
        /// side; tiers 16 and 32 share 1500 objects. Any other number sets all three limits to -1.
        /// A non-numeric string makes Convert.ToInt32 throw out of this method, while a null string
        /// converts to 0 and takes the default branch.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int tempLicense = Convert.ToInt32(appLicense);
            if (licenseType == (int)licenseEnum.COMPATIBILITY)
            {
                switch (tempLicense)
                {
                    case 4:
                        mExternal.maxUnits = 4;
                        mInternal.maxObjects = 250;
                        mExternal.maxObjects = 250;
                        break;
                    case 8:
                        mExternal.maxUnits = 8;
                        mInternal.maxObjects = 500;
                        mExternal.maxObjects = 500;                        
                        break;
                    case 16:
                        mExternal.maxUnits = 16;
                        mInternal.maxObjects = 1500;
                        mExternal.maxObjects = 1500;
                        break;
                    case 32:
                        mExternal.maxUnits = 32;
                        mInternal.maxObjects = 1500;
                        mExternal.maxObjects = 1500;
                        break;
                    case 64:
                        mExternal.maxUnits = 64;
                        mInternal.maxObjects = 3000;
                        mExternal.maxObjects = 3000;
                        break;
                    default:
                        // -1 is the unknown-tier value; GetMaxSignals hands it on unchanged.
                        mExternal.maxUnits = -1;
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Fixed expected behaviour of this method:
        /// - This method is called when we don't have an online license activated on the device and we don't have manual license selected in IOB app.
        /// - If RO connected tries to write on their own license, we'll receive a selectedIndex != 0 and must set it as it's defined
        /// - If selectedIndex == 0 doesn't mean that we must rely in connected device license, because if we did on SM project we'd get maxunits = 16 objects = 1500 weird behaviour
        ///   instead, we must set license = unknown, exactly as we'd do on a BI/AC license selected.
        /// </summary>
        /// <param name="selectedIndex"></param>
        /// <param name="deviceLicense"></param>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // Uses the same tier table as UpdateProjectLicense but skips the license-type check.
            // The case labels are tier numbers (4, 8, 16, 32, 64), not 0-based positions.
            switch (selectedIndex)
            {
                case 4:
                    mExternal.maxUnits = 4;
                    mInternal.maxObjects = 250;
                    mExternal.maxObjects = 250;
                    break;
                case 8:
                    mExternal.maxUnits = 8;
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 16:
                    mExternal.maxUnits = 16;
                    mInternal.maxObjects = 1500;
                    mExternal.maxObjects = 1500;
                    break;
                case 32:
                    mExternal.maxUnits = 32;
                    mInternal.maxObjects = 1500;
                    mExternal.maxObjects = 1500;
                    break;
                case 64:
                    mExternal.maxUnits = 64;
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;
                default:
                    // The default branch first clears the limits, then, when a device license
                    // string exists, lets UpdateProjectLicense overwrite them. That call changes
                    // nothing unless licenseType is COMPATIBILITY, so the limits can stay at -1
                    // even when a device license is present.
                    mExternal.maxUnits = -1;
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;

                    // Rely in device's own license
                    if (deviceLicense != null)
                    {
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Counts active BACnet objects over the whole list, including broadcast, OU and virtual
        /// ones; it does not check whether the SM unit is enabled.
        /// </summary>
        public override int GetActiveSignals()
        {
            int counter = 0;

            foreach (BACNetSrvObject obj in mInternal._bacObjects)
            {
                if (obj.active) counter++;
            }
            return counter;
        }

        public override int GetMaxSignals()
        {
            // Returns the BACnet object limit, which is -1 when no known tier is set.
            return mInternal.maxObjects;
        }

        internal static string GetLicenseComment(string license)
        {
            // Returns "-" for every license value.
            return "-";
        }

        ///////////////////////////////////////////////////////
        //  EVENT UPDATE SIGNALS GRIDVIEW (RAISED BY INTERNAL)
        ///////////////////////////////////////////////////////
        private void UpdateSignals(object sender, EventArgs e)
        {
            // Relays the BACnet side's request for a full grid rebuild, with string.Empty as
            // sender.
            UpdateSignalsGridView(string.Empty, e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // The BACnet side passes the changed cell as a CellModification sender; any other
            // sender type makes this cast throw InvalidCastException.
            CellModification cellInfo = (CellModification)sender;
            UpdateThisSignalGridView(cellInfo, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            // Relays the BACnet side's unsaved-changes notice, with string.Empty as sender.
            UpdateNeedSave(string.Empty, e);
        }


        private void AutoEnumRegistersHandler(object sender, EventArgs e)
        {
            AutoEnumColMainHandler(sender, e);
        }

        //      =========================
        //      *  GENERIC GRIDVIEW      *
        //      *      FUNCTIONS         *
        //      =========================

        #region GenericGridView

        /// <summary>
        /// Check a Row from Signal Generic View
        /// </summary>
        /// <param name="dataGridViewRow"></param>
        /// <param name="indexChanged"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // Sets which cells of a row may be edited. The BACnet name is editable only while
            // automatic naming is off; description, configID, state count, map value, BACnet type,
            // units, BACnet ID and the SM index, unit, IU and OU cells always stay read-only. Cell
            // 0 must hold a value Convert.ToInt32 accepts, or the method throws before changing
            // anything.
            int xblRealIndex = Convert.ToInt32(dataGridViewRow.Cells[0].Value); //Retrieve the basic index of any signal

            if (mInternal.autoBacName)
            {
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = true;
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_BACNAME].ReadOnly = false;
            }
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_CONFIGID].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_NUMSTATES].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_MAPVALUE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BACTYPE].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_UNITS].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_BACID].ReadOnly = true;
            // SM cells follow the BACnet cells, so each SM column offset is shifted by
            // mInternal.columnsCount. Example: if columnsCount were 12 and COL_UNIT were 1, the
            // unit cell would be cell 13.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_UNIT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_IU].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_OU].ReadOnly = true;

            return dataGridViewRow;
        }

        /// <summary>
        /// Builds one row per pair: the BACnet cells, then the SM cells, then an optional
        /// conversion button cell. This is the same internal-then-external layout that
        /// GetListVisibleCols and UpdateObjectsFromRowInfo assume. Any exception shows a message
        /// box and returns an empty list rather than a partial grid.
        /// </summary>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();

            try
            {
                // INTERNAL                 
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    // The loop runs up to mInternal.objectsCount, so that count must match the
                    // length of both lists; the handlers that add or remove signals reset it from
                    // the list sizes.
                    DataGridViewRow tempDataRow = new DataGridViewRow();

                    if (mInternal.autoBacName)
                    {   // if autoBacName, no default name            
                        // With automatic naming, the generated name is passed in. It is built from
                        // the SM object's unitID (used as a _unitList index), its signalSpecIndex
                        // and its OUid.
                        mInternal.PopulateRow(ref tempDataRow, i, _externalType, false, false, true, GetBACNameFromIndex(mExternal._smObjects[i].unitID, mExternal._smObjects[i].signalSpecIndex, mExternal._smObjects[i].OUid));
                    }
                    else
                    {   // default name
                        mInternal.PopulateRow(ref tempDataRow, i, _externalType, false, false, true, "");
                    }
                    mExternal.PopulateRow(ref tempDataRow, i);

                    // ConversionsEnabled returns false in this class, so this branch adds no cell,
                    // and the rows hold only BACnet and SM cells.
                    if (ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref tempDataRow, i);
                    }

                    // Applies the read-only rules to each newly built row.
                    CheckThisRowSpecific(tempDataRow, -1, -1);

                    Color backColor = GetRowBackColor(i);
                    Color foreColor = GetRowForeColor(i);
                    foreach (DataGridViewCell cell in tempDataRow.Cells)
                    {
                        // Background precedence: broadcast (general) rows first, then virtual
                        // rows, then rows whose cell 1 is true; all other rows keep their default.
                        // Every cell gets the fore color from GetRowForeColor, which marks rows
                        // whose SM device is disabled.
                        if (mInternal._bacObjects[i].isGeneral)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_GENERAL;
                        }
                        else if (mInternal._bacObjects[i].isVirtual)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_VIRTUAL;
                        }
                        else if (Convert.ToBoolean(tempDataRow.Cells[1].Value) == true)
                        {
                            cell.Style.BackColor = JalvirixColors.BACK_CELL_DEFAULT;
                        }
                        cell.Style.ForeColor = foreColor;
                    }
                    rows.Add(tempDataRow);
                }
            }
            catch (Exception ex)
            {
                // Uses Application.OpenForms[0] as the owner, so at least one form must be open
                // when an error occurs.
                MetroMessageBox.Show(Application.OpenForms[0], Resources.message_errorDataGrid + ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                rows.Clear();
            }
            return rows;
        }

        /// <summary>
        /// Adds a text-button cell that shows "Enabled" when the pair has any BACnet or SM filter
        /// or operation, or a BACnet map index other than -1, and "-" otherwise. Clicking the cell
        /// opens the conversion dialog for that row; the cell is read-only for virtual objects.
        /// </summary>
        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            DataGridViewTextButtonCell buttonForm = new DataGridViewTextButtonCell();

            EventHandler<TextButton.TextButtonEventArgs> ButtonClick = (Object o, TextButton.TextButtonEventArgs e) =>
            {
                // Reaches the grid two parents up from the button, takes its first selected cell,
                // and turns that row's cell 0, the 1-based object ID, into a list index. Example:
                // ID 7 edits _bacObjects[6] and _smObjects[6].
                DataGridViewCell currentCell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];  // casting from button - parent cellview - dataGridView
                int idx = Convert.ToInt32(currentCell.OwningRow.Cells[0].Value) - 1;  // int id of object
                ConversionObject conversions = JalvirixConversion.GetConversionObject(mInternal._bacObjects[idx]);
                ConversionObject conversionsExt = JalvirixConversion.GetConversionObject(mExternal._smObjects[idx]);

                // The dialog receives both current conversion sets, the MAP tables and the BACnet
                // object's map index, and reports its outcome through saveResults.
                using (frmSelectConversion form = new frmSelectConversion(mFilters, mOperations, conversions, conversionsExt, INTERNAL_PROTOCOLS.BACNET,
                                                                          EXTERNAL_PROTOCOLS.SM, this.mInternal._MAPTables, this.mInternal._bacObjects[idx].mapIndex))
                {
                    form.ShowDialog();
                    if (form.saveResults)
                    {
                        // Both objects are replaced only when the dialog reports saveResults;
                        // cancelling leaves them and the cell text unchanged.
                        mInternal._bacObjects[idx] = JalvirixConversion.ReplaceConversions(mInternal._bacObjects[idx], form.InternalObject, form.MAPIndex);
                        mExternal._smObjects[idx] = JalvirixConversion.ReplaceConversions(mExternal._smObjects[idx], form.ExternalObject);
                        if (form.InternalObject.filterIDs.Count > 0 || form.InternalObject.operationIDs.Count > 0)
                        {
                            e.Text = "Enabled";
                        }
                        else if (form.ExternalObject.filterIDs.Count > 0 || form.ExternalObject.operationIDs.Count > 0)
                        {
                            e.Text = "Enabled";
                        }
                        else if (form.MAPIndex != -1 && JalvirixBACnet.ObjectIsMultistate(mInternal._bacObjects[idx]))
                        {
                            e.Text = "Enabled";
                        }
                        else
                        {
                            e.Text = "-";
                        }
                        UpdateNeedSave(string.Empty, e);
                    }
                }
                // The event is marked handled whether or not the dialog saved.
                e.Handled = true;
            };
            buttonForm = new DataGridViewTextButtonCell()
            {
                ButtonClickHandler = ButtonClick
            };

            // Initial text: any filter or operation on either side, or any map index other than
            // -1, shows "Enabled".
            if (mInternal._bacObjects[i].filterIDs.Count > 0 || mInternal._bacObjects[i].operationIDs.Count > 0)
            {
                buttonForm.Value = "Enabled";
            }
            else if (mExternal._smObjects[i].filterIDs.Count > 0 || mExternal._smObjects[i].operationIDs.Count > 0)
            {
                buttonForm.Value = "Enabled";
            }
            else if (mInternal._bacObjects[i].mapIndex != -1)
            {
                buttonForm.Value = "Enabled";
            }
            else
            {
                buttonForm.Value = "-";
            }
            row.Cells.Add(buttonForm);

            // ReadOnly is set after the cell has been added to the row.
            if (mInternal._bacObjects[i].isVirtual)
            {
                buttonForm.ReadOnly = true;
            }
        }

        /// <summary>
        /// Save the Info of a Row into the corresponding Object
        /// </summary>
        /// <param name="oldDataRow"></param>
        /// <param name="rowIndex"></param>
        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            //Internal table
            DataGridViewRow dataRow = new DataGridViewRow();
            // Cell 0 holds the 1-based object ID, so one is subtracted to get the list index. The
            // first columnsInternal cells are copied into a row for the BACnet side and the next
            // columnsExternal cells into a row for the SM side. DataGridViewCell.Clone does not
            // copy Value, so the value is set by hand. Both sides save at the same index, which
            // keeps the pair aligned.
            int xblRealIndex = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                newCell.Value = oldDataRow.Cells[i].Value;
                dataRow.Cells.Add(newCell);
            }
            mInternal.SaveThisRow(dataRow, xblRealIndex);

            dataRow = new DataGridViewRow();
            for (int i = columnsInternal; i < columnsInternal + columnsExternal; i++)
            {
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                newCell.Value = oldDataRow.Cells[i].Value;
                dataRow.Cells.Add(newCell);
            }
            mExternal.SaveThisRow(dataRow, xblRealIndex);
        }

        /// <summary>
        /// Removes the pair at index from both lists and renumbers every remaining object so that
        /// configID and externalID equal its new position. Example: deleting index 3 of 10 moves
        /// old index 4 to configID 3, and the list ends at configID 8. Callers that delete several
        /// objects go in descending configID, so earlier removals don't shift the indices still to
        /// be deleted.
        /// </summary>
        public override void DeleteObject(int index)
        {
            mInternal._bacObjects.RemoveAt(index);
            mExternal._smObjects.RemoveAt(index);
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            for (int k = 0; k < mInternal._bacObjects.Count; k++)
            {
                BACNetSrvObject temp = mInternal._bacObjects[k];
                temp.configID = (short)k;
                temp.externalID = (short)k;
                mInternal._bacObjects[k] = temp;
            }
            for (int k = 0; k < mExternal._smObjects.Count; k++)
            {
                SMObject temp = mExternal._smObjects[k];
                temp.configID = (short)k;
                temp.externalID = (short)k;
                mExternal._smObjects[k] = temp;
            }
        }

        public override bool IsRemovableRow(int index)
        {
            // Fixed objects cannot be deleted from the grid; every other row can.
            if (mInternal._bacObjects[index].isFixed)
            {
                return false;
            }
            return true;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._bacObjects[index].isVirtual)
            {
                return true;
            }
            return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (mInternal._bacObjects[index].isGeneral)
            {
                return true;
            }
            return false;
        }

        public override Color GetRowForeColor(int objectIndex)
        {
            // Rows whose SM object belongs to a disabled device get the disabled fore color; all
            // others are black.
            if (!mExternal.IsEnabledDevice(mExternal._smObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            return Color.Black;
        }

        /// <summary>
        /// Swaps the pair at index with its neighbour below (moveDown) or above, in both lists, and
        /// swaps their configID and externalID so each object's IDs again equal its list position.
        /// Example: moving index 4 down gives the old row configID 5 and the old row 5 configID 4.
        /// index + 1 or index - 1 must exist, or the list indexer throws.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {

            //values of the rows to move
            BACNetSrvObject intBefore = mInternal._bacObjects[index];
            SMObject extBefore = mExternal._smObjects[index];

            if (moveDown)
            {
                //values of the rows to change
                BACNetSrvObject intAfter = mInternal._bacObjects[index + 1];
                intBefore.configID++;
                intBefore.externalID = intBefore.configID;
                intAfter.configID--;
                intAfter.externalID = intAfter.configID;

                //values of the rows to change
                SMObject extAfter = mExternal._smObjects[index + 1];
                extBefore.configID++;
                extBefore.externalID = (short)extBefore.configID;
                extAfter.configID--;
                extAfter.externalID = (short)extAfter.configID;

                mInternal._bacObjects[index] = intAfter;
                mInternal._bacObjects[index + 1] = intBefore;

                mExternal._smObjects[index] = extAfter;
                mExternal._smObjects[index + 1] = extBefore;
            }
            else
            {
                //values of the rows to change
                BACNetSrvObject intBefore2 = mInternal._bacObjects[index - 1];
                intBefore.configID--;
                intBefore.externalID = intBefore.configID;
                intBefore2.configID++;
                intBefore2.externalID = intBefore2.configID;

                //values of the rows to change
                SMObject extBefore2 = mExternal._smObjects[index - 1];
                extBefore.configID--;
                extBefore.externalID = (short)extBefore.configID;
                extBefore2.configID++;
                extBefore2.externalID = (short)extBefore2.configID;

                mInternal._bacObjects[index] = intBefore2;
                mInternal._bacObjects[index - 1] = intBefore;

                mExternal._smObjects[index] = extBefore2;
                mExternal._smObjects[index - 1] = extBefore;
            }
        }

        /// <summary>
        /// Check the project, returns "0" if everything is OK, in other case returns the error message
        /// </summary>
        /// <returns></returns>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            // Returns "0" on success. A BACnet parameter failure returns a fixed message, and any
            // SM message other than "0" is returned as is, with firstError set by the SM check.
            // Otherwise the result depends on firstError: -1 yields "0", and any other value
            // returns the message from CheckObjects.
            if (!mInternal.CheckBacNetParams(isDHCP)) return "Error checking BacNet parameters";
            string message;
            if ((message = mExternal.CheckSMParams(ref firstError)) != "0") return message;
            message = CheckLicense();
            message = CheckObjects(ref firstError);
            if (firstError == -1) return "0";
            return message;
        }

        private string CheckObjects(ref int firstError)
        {
            return "0";
        }

        /// <summary>
        /// Removes filter and operation references whose id is past the end of mFilters or
        /// mOperations, on both sides. The loops run from the end so RemoveAt never shifts an entry
        /// that has not been visited yet. Example: with 3 filters, ids 0 to 2 stay and any id of 3
        /// or more is dropped.
        /// </summary>
        public override void UpdateConversionIndexes()
        {
            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                BACNetSrvObject temp = mInternal._bacObjects[i];
                for (int j = temp.filterIDs.Count; j > 0; j--)
                {
                    if (temp.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        temp.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int k = temp.operationIDs.Count; k > 0; k--)
                {
                    if (temp.operationIDs[k - 1].id > mOperations.Count - 1)
                    {
                        temp.operationIDs.RemoveAt(k - 1);
                    }
                }
                // The changed copy is written back so the list holds the pruned object even if the
                // element type is a struct.
                mInternal._bacObjects[i] = temp;
            }

            // external
            for (int i = 0; i < mExternal._smObjects.Count; i++)
            {
                SMObject temp = mExternal._smObjects[i];
                for (int j = temp.filterIDs.Count; j > 0; j--)
                {
                    if (temp.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        temp.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int k = temp.operationIDs.Count; k > 0; k--)
                {
                    if (temp.operationIDs[k - 1].id > mOperations.Count - 1)
                    {
                        temp.operationIDs.RemoveAt(k - 1);
                    }
                }
                mExternal._smObjects[i] = temp;
            }
        }

        private string CheckLicense()
        {
            return "OK";
        }

        #endregion

        #region Remapping

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // This project has no instance auto-enumeration, so its button is hidden. The
            // auto-name checkbox mirrors autoBacName, and its changes go to UpdateAutoBacName;
            // useDefaultName is kept equal to autoBacName both here and in that handler.
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoBacNameEnabledChanged += UpdateAutoBacName;
            control.cb_autoBacName.Checked = mInternal.autoBacName;
            mInternal.useDefaultName = mInternal.autoBacName;

            return control;
        }

        public void UpdateAutoBacName(object sender, EventArgs e)
        {
            // The sender must be the CheckBox; its Checked state becomes both autoBacName and
            // useDefaultName.
            CheckBox control = (CheckBox)sender;
            mInternal.autoBacName = control.Checked;
            mInternal.useDefaultName = mInternal.autoBacName;

            for (int i = 0; i < mInternal._bacObjects.Count; i++)
            {
                // The unit is located in _unitList by idx. FindIndex returns -1 when no unit has
                // that idx, and GetBACNameFromIndex then builds an OU or broadcast name instead.
                int unitIndex = mExternal._unitList.FindIndex(x => x.idx == mExternal._smObjects[i].unitID);
                // Both branches compute the same generated name; only the last SetThisBACName
                // argument differs, false when automatic naming is switched on and true when it is
                // switched off.
                if (control.Checked)
                {                   
                    mInternal.SetThisBACName(i, GetBACNameFromIndex(unitIndex, mExternal._smObjects[i].signalSpecIndex, mExternal._smObjects[i].OUid), false);
                }
                else
                {                   
                    mInternal.SetThisBACName(i, GetBACNameFromIndex(unitIndex, mExternal._smObjects[i].signalSpecIndex, mExternal._smObjects[i].OUid), true);
                }
            }
            UpdateNeedSave(sender, e);
        }

        #endregion

        #region Forms Management

        public override void ModifyMoveRow(DataGridViewRow thisRow, DataGridViewRow nextRow, bool move_down)
        {
            // Swaps only the displayed ID in cell 0 and in the first SM cell (index columnsCount)
            // between the two rows, and both branches perform the same swap. Example: rows showing
            // 4 and 5 end up showing 5 and 4. Object data is not touched here; MoveRow swaps the
            // objects themselves.
            if (move_down)
            {
                // as SM protocol doen't change column index. it's accessed by objectIndex we don't perform any object ID change 
                int oldID = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = oldID.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = oldID.ToString();
            }
            else
            {
                //values of the rows to change
                // as SM protocol doen't change column index. it's accessed by objectIndex we don't perform any object ID change 
                int oldID = Convert.ToInt32(thisRow.Cells[0].Value);
                thisRow.Cells[0].Value = nextRow.Cells[0].Value;
                thisRow.Cells[mInternal.columnsCount].Value = nextRow.Cells[0].Value;
                nextRow.Cells[0].Value = oldID.ToString();
                nextRow.Cells[mInternal.columnsCount].Value = oldID.ToString();
            }
        }

        /// <summary>
        /// Wires the BACnet settings form's change and dialog events to the handlers in this class
        /// and embeds the form as a docked child (TopLevel false). The state manager option is
        /// turned off for this project type.
        /// </summary>
        public override Form LoadInternalForm()
        {
            frmInternalBacnet form = (frmInternalBacnet)GetInternalForm();

            form.UpdateInfo += UpdateInfoInternal;
            form.ManageMultistateValues += ManageMultistateValues;
            form.ManageBinaryValues += ManageBinaryValues;
            form.ManageNotificationClass += ManageNotificationClass;
            form.ManageCalendars += ManageCalendars;
            form.ManageSchedulers += ManageSchedulers;
            form.ManageTrendLogs += ManageTrendLogs;
            form.ShowObjectsInfo += ShowObjectsInfo;
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;

            form.enabled_stateManager = false;
            // 64-character names are offered only when JalvirixBACnet reports support for this
            // project.
            form.enabled_length64Chars = JalvirixBACnet.MaxLength64Available(this);

            return form;
        }

        public override Form LoadExternalForm()
        {
            // Wires the SM unit form's four unit events. ModifyUnitNoUpdate stores a unit without
            // touching signals, AddRemoveUnit handles enabling and disabling, ModifyUnit
            // regenerates an enabled unit's signals, and InitializeUnits rebuilds everything from
            // a new unit list.
            frmExternalSM form = (frmExternalSM)GetExternalForm();

            form.ModifyUnitNoUpdate += ModifyUnitNoUpdate;
            form.AddRemoveUnit += AddRemoveUnit;
            form.ModifyUnit += ModifyUnit;
            form.InitializeUnits += InitializeUnits;
            form.TopLevel = false;
            form.AutoScroll = true;
            form.Dock = DockStyle.Fill;

            return form;
        }

        /// <summary>
        /// Copies the BACnet settings into the form controls. cb_baudrate takes baudRate directly
        /// as SelectedIndex, so baudRate must be a valid item index.
        /// </summary>
        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalBacnet form = (frmInternalBacnet)_form;

            form.tb_deviceName.Text = mInternal.devName;
            form.tb_pwd.Text = mInternal.password;
            form.tb_devInstance.Text = mInternal.devInstance.ToString();

            if (mInternal.maxBacNameLength == MAX_LENGTH_STRING)
            {
                form.cb_maxNameLength.SelectedIndex = 0;
            }
            else
            {
                form.cb_maxNameLength.SelectedIndex = 1;
            }

            form.tb_udpPort.Text = mInternal.udpPort.ToString();

            // Network role index: 1 for foreign device, 2 for BBMD, 0 for neither; foreignDevice
            // wins if both flags are set.
            if (mInternal.foreignDevice)
            {
                form.cb_networkRole.SelectedIndex = 1;
            }
            else if (mInternal.isBBMD)
            {
                form.cb_networkRole.SelectedIndex = 2;
            }
            else
            {
                form.cb_networkRole.SelectedIndex = 0;
            }
            form.tb_bbmdIP.Text = mInternal.bbmdIP;
            form.tb_registrationTTL.Text = mInternal.registrationTTL.ToString();

            List<DataGridViewRow> bdtRows = mInternal.CreateBDTRows();

            // The BDT grid is cleared before it is refilled, so loading the options twice does not
            // duplicate rows.
            form.dgv_bdt.Rows.Clear();
            foreach (DataGridViewRow dr in bdtRows)
            {
                form.dgv_bdt.Rows.Add(dr);
            }

            form.tb_maxMasters.Text = mInternal.maxMasters.ToString();
            form.tb_maxInfoFrames.Text = mInternal.maxInfoFrames.ToString();
            form.tb_mac.Text = mInternal.macAddress.ToString();
            form.cb_baudrate.SelectedIndex = mInternal.baudRate;
            // media true means BACnet/IP. false means MS/TP, whose panel is moved onto the IP
            // panel's location so it fills the same space.
            if (mInternal.media)
            {
                form.rb_MSTP.Checked = false;
                form.rb_IP.Checked = true;
                form.p_IP.Visible = true;
                form.p_MSTP.Visible = false;
            }
            else
            {
                form.rb_MSTP.Checked = true;
                form.rb_IP.Checked = false;
                form.p_MSTP.Visible = true;
                form.p_IP.Visible = false;
                form.p_MSTP.Location = form.p_IP.Location;
            }
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalSM form = (frmExternalSM)_form;
            // Passes _mComm, which stays null until InitializeComms has stored the communication
            // object.
            mExternal.LoadFormOptions(form, _mComm);
        }

        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalSM form = (frmExternalSM)_form;

            // Stores the communication object for later use by LoadExternalConfigOptions, then
            // hands it to the form.
            _mComm = commObject;  //retrieve comm Object

            form.InitializeComms(_mComm);

            // The form is given maxUnits as it stands at this moment; this class does not push
            // later license changes to the form.
            form.InitializeLicense(mExternal.maxUnits);
        }

        #endregion


        #region EQUIPMENTCOMM

        /// <summary>
        /// Turns one change-of-value line into a configID (id), a value and, for BACnet lines only,
        /// an optional optParam1. Lines starting with "0" are BACnet and carry a hex objectID. All
        /// other lines are SM and carry a packed 16-bit address that is matched against the enabled
        /// SM lists, so PreXBLActions must have filled those lists first. Any failure, including a
        /// malformed line, is logged and returns id -1 and value -1.
        /// </summary>
        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            try
            {

                // Only the first character picks the protocol, so any line that does not start
                // with "0" is parsed as SM.
                if (line.StartsWith("0"))   //Internal Protocol Code = 0 (BacNet)
                {
                    //Remove break lines (at the end)
                    if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);
                    // The check runs twice so that a "\r\n" ending loses both characters.
                    if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);

                    //Split   id=value
                    string[] splittedLineInternal = line.Split('=');
                    // The hex field is the text between ':' and '='. Example: "0BS:0000002A=21.5"
                    // gives objID 42 and, further down, value 21.5.
                    int objID = int.Parse(splittedLineInternal[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);

                    BACNetSrvObject firstBac = mInternal._bacObjects.Find(x => x.objectID == objID);
                    id = firstBac.configID;

                    // A value field of exactly "f" stands for 0xFF and is returned as 255.
                    if (splittedLineInternal[1] == "f")
                    {
                        value = 0xFF;
                    }
                    else
                    {
                        // Only the text before the first ';' is the value. It is parsed with the
                        // invariant culture, so '.' is always the decimal point.
                        value = float.Parse(splittedLineInternal[1].Split(';')[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }

                    // When the value field has exactly three ';'-separated parts, the third
                    // becomes optParam1. Example: "1;0;3" gives value 1 and optParam1 3; with two
                    // or four parts, optParam1 is left as passed in.
                    if (splittedLineInternal[1].Split(';').Length == 3)
                    {
                        optParam1 = Convert.ToInt32(splittedLineInternal[1].Split(';')[2]);
                    }
                }
                else  // otherwise SM
                {
                    //Remove break lines (at the end)
                    if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);
                    // SM lines get the same two-step trim of trailing line breaks.
                    if (line.EndsWith("\n") || line.EndsWith("\r")) line = line.Substring(0, line.Length - 1);

                    //Split   id=value
                    string[] splittedLineInternal = line.Split('=');
                    // The hex field is a packed SM address. Example: 0x0047 decodes below as not
                    // general, status, indoor unit, unit position 1, signal 7.
                    int index = int.Parse(splittedLineInternal[0].Split(':')[1], System.Globalization.NumberStyles.HexNumber);

                    // Bit 15 set marks a broadcast (general) signal.
                    bool isGeneral = (index & 0b1000_0000_0000_0000) >> 15 == 1 ? true : false;
                    // Bit 14 clear marks a status object; bit 14 set marks a command object.
                    bool isStatus = (index & 0b0100_0000_0000_0000) >> 14 == 1 ? false : true;
                    // Bit 13 clear marks an indoor unit; bit 13 set marks an outdoor unit.
                    bool isIU = (index & 0b0010_0000_0000_0000) >> 13 == 0 ? true : false;
                    // Bits 6 to 12 hold a 7-bit unit position, 0 to 127; bit 13 decides whether it
                    // indexes indoor or outdoor units.
                    int unitIndex = (index & 0b0001_1111_1100_0000) >> 6;   //IU or OU index depending on isIU value
                    // Bits 0 to 5 hold the signal index, 0 to 63.
                    int signalIndex = index & 0b0000_0000_0011_1111;

                    // For indoor units, the decoded position in _enabledUnitList is converted to
                    // that unit's idx, the value kept in SMObject.unitID. A position past the end
                    // of that list is left as decoded.
                    if (!isGeneral && unitIndex != -1 && isIU && mExternal._enabledUnitList.Count > unitIndex)
                    {
                        unitIndex = mExternal._enabledUnitList[unitIndex].idx;   // here we have the relative index inside the enabled units            
                    }

                    SMObject firstSM;
                    if (isGeneral) // general
                    {
                        // Broadcast objects are matched on having no unit and no OU, plus the
                        // signal index; the status bit is not part of this match.
                        firstSM = mExternal._enabledSMObjects.Find(x => (x.unitID == -1 && x.OUid == -1 && x.signalIndex == signalIndex));
                    }
                    else if (isIU) // IU
                    {
                        // Indoor matches also compare isStatus, so a status object and a command
                        // object with the same unit and signal index are told apart.
                        firstSM = mExternal._enabledSMObjects.Find(x => (x.unitID == unitIndex && x.signalIndex == signalIndex && x.isStatus == isStatus));
                    }
                    else // OU
                    {
                        // For outdoor units, the decoded position indexes _enabledOUUnits and is
                        // turned into that OU's address, which is what SMObject.OUid holds. A
                        // position past the end throws and ends in the id -1 path.
                        int ouIndex = mExternal._enabledOUUnits[unitIndex].address;
                        firstSM = mExternal._enabledSMObjects.Find(x => (x.OUid == ouIndex && x.signalIndex == signalIndex));
                    }
                    // The grid is addressed by configID, so that is what comes back, not the
                    // position in the enabled list.
                    id = firstSM.configID;

                    if (splittedLineInternal[1] == "f")
                    {
                        value = 0xFF;
                    }
                    else
                    {
                        // SM lines use only the part before the first ';'; optParam1 is never set
                        // on this path.
                        value = float.Parse(splittedLineInternal[1].Split(';')[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Builds a write command for an edited diagnostic cell. Column 2 targets the BACnet object
        /// and gets the "0BS:" prefix; any other column targets the SM object and gets "1SM:". id
        /// indexes both lists. An empty body from the helper means the value cannot be written and
        /// yields "", as does any exception, which is logged.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string temp = "";
            try
            {
                if (columnIndex == 2) // BACnet column
                {
                    if (JalvirixBACnet.CreateSignalViewerLineNoPrefix(mInternal._bacObjects[id], value, priority) == "")
                    {
                        return "";
                    }
                    temp = "0BS:" + JalvirixBACnet.CreateSignalViewerLineNoPrefix(mInternal._bacObjects[id], value, priority);
                }
                else // SM
                {
                    // The SM object is passed through GetSortedObject before its relative IU or OU
                    // index is worked out, in the same unit-first order as PreXBLActions.
                    SMObject tempSMObject = mExternal.GetSortedObject(mExternal._smObjects[id]);
                    int iuIndex = -1;
                    int ouIndex = -1;
                    if (tempSMObject.unitID != -1)
                    {
                        iuIndex = JalvirixSM.GetRelativeIUIndex(tempSMObject, mExternal._enabledUnitList);
                    }
                    else if (tempSMObject.OUid != -1)
                    {
                        ouIndex = JalvirixSM.GetRelativeOUIndex(tempSMObject, mExternal._enabledOUUnits);
                    }
                    temp = JalvirixSM.CreateSignalViewerLineNoPrefix(tempSMObject, value, iuIndex, ouIndex);
                    if (temp == "") return "";
                    temp = "1SM:" + temp;
                }
                return temp;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }
        }

        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            // Diagnostic request line: "0BS:" (BACnet) or "1SM:" (SM) followed by the object id in HEX (8 digits) and "?"
            try
            {
                // Column 2 reads the BACnet side; any other column reads the SM side. Example:
                // objectID 42 becomes "0BS:0000002A?".
                string temp;
                if (columnIndex == 2)
                {
                    BACNetSrvObject bac = mInternal._bacObjects[objectIndex];
                    string objID = bac.objectID.ToString("X");
                    objID = objID.PadLeft(8, '0');  // turns fill up to 8 chars
                    temp = "0BS:" + objID + "?";
                }
                else  // SM
                {
                    try
                    {
                        SMObject   tempSMObject = mExternal.GetSortedObject(mExternal._smObjects[objectIndex]);
                        // Only status objects get an SM read request; for a command object the
                        // result is an empty string.
                        if(tempSMObject.isStatus == false)
                        {
                            return "";
                        }
                        int iuIndex = -1;
                        int ouIndex = -1;
                        if (tempSMObject.unitID != -1)
                        {
                            iuIndex = JalvirixSM.GetRelativeIUIndex(tempSMObject, mExternal._enabledUnitList);
                        }
                        else if (tempSMObject.OUid != -1)
                        {
                            ouIndex = JalvirixSM.GetRelativeOUIndex(tempSMObject, mExternal._enabledOUUnits);
                        }

                        // The address is built the same way as the deployment address in
                        // PreXBLActions, then written as 8 hex digits. Example: address 0x47 gives
                        // "1SM:00000047?".
                        int newID = JalvirixSM.ConstructSMExternalID(tempSMObject, iuIndex, ouIndex, false);
                        string smid = newID.ToString("X");
                        smid = smid.PadLeft(8, '0');    // turns fill up to 8 chars
                        temp = "1SM:" + smid + "?";
                    }
                    catch (Exception ex)
                    {
                        JalvirixLog.WriteError(ex);
                        // An inner failure yields this fixed text instead of the empty string that
                        // the outer handler returns.
                        temp = "SM:FFFFFFFF?;";
                    }
                }
                return temp;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }


        /// <summary>
        /// This method create the internal (BacNet) and the external (SM) diagnostic message from the internal order of the signal
        /// </summary>
        /// <param name="id"></param>
        /// <param name="xblRealIndex"></param>
        /// <returns></returns>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            // Returns both requests for one row at once: element 0 for BACnet and element 1 for
            // SM, in the formats of CreateAskValueLine, with id indexing both lists. Element 1 is
            // empty for command objects, and both elements are empty if anything throws.
            try
            {
                string[] temp = new string[2];

                BACNetSrvObject bac = mInternal._bacObjects[id];
                string objID = bac.objectID.ToString("X");
                objID = objID.PadLeft(8, '0');
                temp[0] = "0BS:" + objID + "?";

                SMObject tempSMObject = mExternal.GetSortedObject(mExternal._smObjects[id]);

                if (tempSMObject.isStatus == false)
                {
                    temp[1] = "";
                    return temp;
                }

                int iuIndex = -1;
                int ouIndex = -1;
                if (tempSMObject.unitID != -1)
                {
                    iuIndex = JalvirixSM.GetRelativeIUIndex(tempSMObject, mExternal._enabledUnitList);
                }
                else if (tempSMObject.OUid != -1)
                {
                    ouIndex = JalvirixSM.GetRelativeOUIndex(tempSMObject, mExternal._enabledOUUnits);
                }
                int newID = JalvirixSM.ConstructSMExternalID(tempSMObject, iuIndex, ouIndex, false);
                string smid = newID.ToString("X");
                smid = smid.PadLeft(8, '0');
                temp[1] = "1SM:" + smid + "?";

                return temp;
            }
            catch (Exception ex)
            {
                string[] temp = new string[] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return temp;
            }
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            // Write-permission checks are answered by the side that owns the column.
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }
        #endregion


        #region IMPORT EXPORT
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            // Both lists are snapshotted first, so any exception during the import can put the
            // project back exactly as it was.
            mInternal._bacObjectsForRestore = mInternal._bacObjects.ToList();
            mExternal._smObjectsForRestore = mExternal._smObjects.ToList();
            int indexError = -1;
            try
            {
                // addSignals appends the grid rows after the existing objects; otherwise both
                // lists are emptied first and rebuilt from the rows. Each row gives a BACnet
                // object from its first cells and an SM object from the cells starting at
                // mInternal.columnsCount.
                if (addSignals)
                {
                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // In append mode, the number reported on failure is the 0-based row index
                        // i.
                        indexError = i;
                        bool bacNameEnabled = false;
                        bool isBabeOrHeap = false;

                        // An SM unit cell of "-" sets bacNameEnabled for both extract calls; a
                        // null cell Value throws here and triggers the restore. isBabeOrHeap stays
                        // false for every row.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            bacNameEnabled = true;
                        }

                        // The current objectsCount is passed as the new object's position, and
                        // then both counts advance in step.
                        BACNetSrvObject tempBACnetObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, bacNameEnabled, isBabeOrHeap);
                        mInternal._bacObjects.Add(tempBACnetObject);
                        mInternal.objectsCount++;

                        //External
                        SMObject tempSMObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, bacNameEnabled);
                        mExternal._smObjects.Add(tempSMObject);
                        mExternal.objectsCount++;
                    }
                }
                else
                {
                    //Clear current objects and unit list
                    mInternal._bacObjects.Clear();
                    mExternal._smObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (int i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        // In replace mode, the number reported on failure is i + 1, the 1-based
                        // row.
                        indexError = i + 1;
                        bool bacNameEnabled = false;
                        bool isBabeOrHeap = false;

                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            bacNameEnabled = true;
                        }

                        //Internal
                        BACNetSrvObject tempBACnetObject = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], 0, mInternal.objectsCount, bacNameEnabled, isBabeOrHeap);
                        mInternal._bacObjects.Add(tempBACnetObject);
                        mInternal.objectsCount++;

                        //External
                        SMObject tempSMObject = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i], mInternal.columnsCount, mExternal.objectsCount, bacNameEnabled);
                        mExternal._smObjects.Add(tempSMObject);
                        mExternal.objectsCount++;
                    }
                }

                // The counts are re-read from the lists so they match whatever was actually added.
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._smObjects.Count;
                UpdateSignalsGridView(string.Empty, new EventArgs());

                // The snapshots are cleared on success so they don't keep stale objects.
                mInternal._bacObjectsForRestore.Clear();
                mExternal._smObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                if (indexError == -1)
                {
                    // indexError is -1 only when the failure came before the first row was
                    // reached.
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + indexError.ToString(), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }


                // Restore lists
                mInternal._bacObjects = mInternal._bacObjectsForRestore.ToList();
                // The snapshots replace both lists, and the counts are reset from them, undoing
                // every row added before the failure.
                mExternal._smObjects = mExternal._smObjectsForRestore.ToList();
                mInternal.objectsCount = mInternal._bacObjects.Count;
                mExternal.objectsCount = mExternal._smObjects.Count;

                mInternal._bacObjectsForRestore.Clear();
                mExternal._smObjectsForRestore.Clear();
            }
        }

        /// <summary>
        /// Validates the BACnet cells first and returns at once on an ERROR result. Otherwise it
        /// validates the SM cells, and the greater RowValidation value wins, so the enum's numeric
        /// order decides which outcome ranks as worse. errorMessage is overwritten by the SM check
        /// whenever that check runs.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation res = RowValidation.OK;

            DataGridViewRow tempRow = new DataGridViewRow();

            // internal
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell newCell = (DataGridViewCell)row.Cells[i].Clone();
                newCell.Value = row.Cells[i].Value;
                tempRow.Cells.Add(newCell);
                // The copies are made editable for the check; the source row's cells keep their
                // own ReadOnly flags.
                newCell.ReadOnly = false;
            }
            res = mInternal.CheckThisExcelRow(tempRow, out errorMessage);
            if (res != RowValidation.ERROR)
            {

                // external
                tempRow = new DataGridViewRow();
                for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
                {
                    DataGridViewCell newCell = (DataGridViewCell)row.Cells[i].Clone();
                    newCell.Value = row.Cells[i].Value;
                    tempRow.Cells.Add(newCell);
                    newCell.ReadOnly = false;
                }
                RowValidation authRes = mExternal.CheckThisExcelRow(tempRow, out errorMessage);
                if (authRes > res)
                {
                    return authRes;
                }
            }
            return res;
        }

        #endregion


        #region INTERNAL

        /// <summary>
        ///  UPDATE INFO INTERNAL FORM
        /// </summary>
        /// 
        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            // Dispatches on the sending control's Name. Each case parses the control's text, sets
            // protocolChanged when the stored value differs, and then stores the new value.
            // Numeric text is parsed with Convert.ToInt32 and nothing here catches the error, so
            // non-numeric input throws to the caller. Only the name-length case also asks for a
            // grid refresh.
            Control tempControl = (Control)sender;
            bool protocolChanged = false;
            bool gridViewNeedUpdate = false;
            switch (tempControl.Name)
            {
                case "tb_udpPort":
                    // The cast to ushort wraps out-of-range input: 70000 is stored as 4464.
                    if (mInternal.udpPort != (ushort)Convert.ToInt32(tempControl.Text))
                    {
                        protocolChanged = true;
                    }
                    mInternal.udpPort = (ushort)Convert.ToInt32(tempControl.Text);
                    // The BBMD port follows the UDP port every time this field changes.
                    mInternal.UpdateBBMDPort(mInternal.udpPort);
                    break;
                case "tb_bbmdIP":
                    if (mInternal.bbmdIP != tempControl.Text)
                    {
                        protocolChanged = true;
                    }
                    mInternal.bbmdIP = tempControl.Text;
                    break;
                case "tb_registrationTTL":
                    // The Int16 cast wraps as well: 40000 is stored as -25536. maxMasters and
                    // maxInfoFrames behave the same way.
                    if (mInternal.registrationTTL != (Int16)Convert.ToInt32(tempControl.Text))
                    {
                        protocolChanged = true;
                    }
                    mInternal.registrationTTL = (Int16)Convert.ToInt32(tempControl.Text);
                    break;
                case "tb_deviceName":
                    if (mInternal.devName != tempControl.Text)
                    {
                        protocolChanged = true;
                    }
                    mInternal.devName = tempControl.Text;
                    break;
                case "tb_maxMasters":
                    if (mInternal.maxMasters != (Int16)Convert.ToInt32(tempControl.Text))
                    {
                        protocolChanged = true;
                    }
                    mInternal.maxMasters = (Int16)Convert.ToInt32(tempControl.Text);
                    break;
                case "tb_maxInfoFrames":
                    if (mInternal.maxInfoFrames != (Int16)Convert.ToInt32(tempControl.Text))
                    {
                        protocolChanged = true;
                    }
                    mInternal.maxInfoFrames = (Int16)Convert.ToInt32(tempControl.Text);
                    break;
                case "tb_mac":
                    if (mInternal.macAddress != Convert.ToInt32(tempControl.Text))
                    {
                        protocolChanged = true;
                    }
                    mInternal.macAddress = Convert.ToInt32(tempControl.Text);
                    break;
                case "cb_baudrate":
                    ComboBox tempCombo = (ComboBox)tempControl;
                    // The baud rate is stored as the combo's selected index, matching how
                    // LoadInternalConfigOptions restores it.
                    if (mInternal.baudRate != (Int16)tempCombo.SelectedIndex)
                    {
                        protocolChanged = true;
                    }
                    mInternal.baudRate = (Int16)tempCombo.SelectedIndex;
                    break;
                case "tb_pwd":
                    if (mInternal.password != tempControl.Text)
                    {
                        protocolChanged = true;
                    }
                    mInternal.password = tempControl.Text;
                    break;
                case "rb_IP":
                    RadioButton tempRadioIP = (RadioButton)tempControl;
                    if (mInternal.media != tempRadioIP.Checked)
                    {

                        protocolChanged = true;
                    }
                    // media true means IP, so checking rb_IP sets it and checking rb_MSTP clears
                    // it.
                    mInternal.media = tempRadioIP.Checked;
                    break;
                case "rb_MSTP":
                    RadioButton tempRadioMSTP = (RadioButton)tempControl;
                    if (mInternal.media != !tempRadioMSTP.Checked)
                    {

                        protocolChanged = true;
                    }
                    mInternal.media = !tempRadioMSTP.Checked;
                    break;
                case "tb_devInstance":
                    if (mInternal.devInstance != Convert.ToInt32(tempControl.Text))
                    {
                        protocolChanged = true;
                    }
                    mInternal.devInstance = Convert.ToInt32(tempControl.Text);
                    break;
                case "cb_networkRole":
                    ComboBox tempComboNetworkRole = (ComboBox)tempControl;
                    // Index 2 means BBMD, 1 means foreign device, and anything else means neither;
                    // this case never leaves both flags set.
                    switch (tempComboNetworkRole.SelectedIndex)
                    {
                        case 2:
                            if (!mInternal.isBBMD || mInternal.foreignDevice)
                            {
                                protocolChanged = true;
                            }
                            mInternal.isBBMD = true;
                            mInternal.foreignDevice = false;
                            break;
                        case 1:
                            if (mInternal.isBBMD || !mInternal.foreignDevice)
                            {
                                protocolChanged = true;
                            }
                            mInternal.isBBMD = false;
                            mInternal.foreignDevice = true;
                            break;
                        default:
                            if (mInternal.isBBMD || mInternal.foreignDevice)
                            {
                                protocolChanged = true;
                            }
                            mInternal.isBBMD = false;
                            mInternal.foreignDevice = false;
                            break;
                    }
                    break;
                case "dgv_bdt":
                    DataGridView tempDGV = (DataGridView)tempControl;
                    // BDT edits are stored without setting protocolChanged, so they do not raise
                    // UpdateNeedSave here.
                    mInternal.UpdateBDTValues(tempDGV);
                    break;
                case "cb_maxNameLength":
                    // The combo index is cast to BACnetNameSizeMode and turned into a length.
                    // Names are truncated on every selection, even when the length is unchanged.
                    int newMaxLength = JalvirixBACnet.GetStringLengthFromMode((BACnetNameSizeMode)((ComboBox)tempControl).SelectedIndex);
                    if (newMaxLength != mInternal.maxBacNameLength)
                    {
                        protocolChanged = true;
                        gridViewNeedUpdate = true;
                    }
                    mInternal.maxBacNameLength = newMaxLength;
                    mInternal.TruncateObjectsName();
                    break;
                default:
                    break;
            }
            // The save flag is raised before the grid refresh.
            if (protocolChanged) UpdateNeedSave(sender, e);
            if (gridViewNeedUpdate) UpdateSignalsGridView(string.Empty, e);
        }

        ///////////////////////////////
        //  Protocol Specific Modals
        ///////////////////////////////
        private void ManageMultistateValues(object sender, EventArgs e)
        {
            // Opens the state-text dialog on copies of the multistate and MAP lists. A non-null
            // multistate result replaces the project list, removes deleted rows (false marks the
            // multistate kind) and recounts the states; a non-null MAP result replaces the MAP
            // tables. The grid refreshes even after a cancel.
            List<MultiStatesConfigObject> tempMsStates = mInternal._multiStateValues.ToList();
            List<BACnetMAPState> tempMapStates = mInternal._MAPTables.ToList();

            using (frmMultiStateText form = new frmMultiStateText(tempMsStates, tempMapStates))
            {
                form.ShowDialog();
                if (form.multiStateTables != null)
                {
                    mInternal._multiStateValues = form.multiStateTables;
                    UpdateNeedSave(sender, e);
                    if (form.deletedRows.Count > 0)  // avoid trying the deletion when there are no deleted rows
                    {
                        mInternal.DeleteStateIndex(form.deletedRows, false);
                    }
                    mInternal.UpdateNumOfStates();
                }

                if (form.mapStateTables != null)
                {
                    mInternal._MAPTables = form.mapStateTables;
                    UpdateNeedSave(sender, e);
                }
            }
            UpdateSignalsGridView(string.Empty, e);
        }

        private void ManageBinaryValues(object sender, EventArgs e)
        {
            // Follows the same pattern for binary states: a non-null result replaces the list, and
            // deleted rows are removed with true for the binary kind. Before the dialog opens, the
            // current BACnet objects are copied into bacObjectsForRestore.
            List<BinaryStatesConfigObject> tempBsStates = mInternal._binaryStateValues.ToList();

            using (frmBinaryStateText form = new frmBinaryStateText(tempBsStates))
            {
                this.bacObjectsForRestore = mInternal._bacObjects.ToList();
                form.ShowDialog();
                if (form.binaryStateTables != null)
                {
                    mInternal._binaryStateValues = form.binaryStateTables;
                    UpdateNeedSave(sender, e);
                    if (form.deletedRows.Count > 0)  // avoid trying the deletion when there are no deleted rows
                    {
                        mInternal.DeleteStateIndex(form.deletedRows, true);
                    }
                }
            }
            UpdateSignalsGridView(string.Empty, e);
        }

        private void ManageNotificationClass(object sender, EventArgs e)
        {
            // Deep copy the List<> and structures so we can make changes without modifying original
            List<NotificationClassObject> tempNCList = new List<NotificationClassObject>(mInternal._NCList.ToList());
            // Each copied notification class gets its own copy of its destination list, so the
            // backup doesn't share those lists with the live entries.
            for (int i = 0; i < tempNCList.Count; i++)
            {
                NotificationClassObject tempNc = tempNCList[i];
                tempNc.bacDestinationArray = new List<BACnetDestination>(mInternal._NCList[i].bacDestinationArray.ToList());
                tempNCList[i] = tempNc;
            }

            // The dialog receives the live list. On a null result the backup replaces it, so any
            // edits the dialog made in place are undone. A non-null result replaces the list,
            // re-indexes references and removes deleted classes.
            using (frmNC form = new frmNC(mInternal._NCList, mInternal.maxBacNameLength))
            {
                form.ShowDialog();
                if (form._ncList != null)
                {
                    mInternal._NCList = form._ncList;
                    mInternal.UpdateAllNCIndexes();  // to avoid referencing to deleted NC's
                    if (form.deletedNC.Count > 0)   // avoid trying the deletion when there are no deleted rows
                    {
                        mInternal.DeleteNCIdx(form.deletedNC);
                    }
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._NCList = tempNCList;
                }
            }
            UpdateSignalsGridView(string.Empty, e);
        }

        private void ManageCalendars(object sender, EventArgs e)
        {
            // Deep copy the List<> and structures so we can make changes without modifying original
            List<BACCalendar> tempCalendar = new List<BACCalendar>(mInternal._calendars.ToList());

            // On a non-null result, only the save flag is raised and _calendars is not reassigned,
            // so what is kept is whatever the dialog did to the list it was given. On a null
            // result, the shallow backup is restored.
            using (frmCalendars form = new frmCalendars(mInternal._calendars, mInternal.maxBacNameLength))
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog();
                if (form._calendars != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._calendars = tempCalendar;
                }
            }
        }

        private void ManageSchedulers(object sender, EventArgs e)
        {
            // Deep copy the List<> and structures so we can make changes without modifying original
            List<BACScheduler> tempSchedulers = new List<BACScheduler>(mInternal._schedulers.ToList());

            // Schedulers follow the calendar pattern: the dialog also receives the BACnet objects
            // and calendars, and only a null result restores the backup.
            using (frmSchedulers form = new frmSchedulers(mInternal._schedulers, mInternal._bacObjects,
                                                            mInternal._calendars, mInternal.maxBacNameLength))
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog();
                if (form._schedulers != null)
                {
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._schedulers = tempSchedulers;
                }
            }
        }

        private void ManageTrendLogs(object sender, EventArgs e)
        {
            List<BACTrendLog> tempTrendLogs = new List<BACTrendLog>(mInternal._trendLogs.ToList());

            using (frmTrendLogs form = new frmTrendLogs(mInternal._trendLogs, mInternal._bacObjects, mInternal.maxBacNameLength))
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog();
                // Unlike calendars and schedulers, trend logs are replaced by the dialog's own
                // array on success.
                if (form._trendLogsArray != null)
                {
                    mInternal._trendLogs = form._trendLogsArray;
                    UpdateNeedSave(sender, e);
                }
                else
                {
                    mInternal._trendLogs = tempTrendLogs;
                }
            }
        }

        private void ShowObjectsInfo(object sender, EventArgs e)
        {
            // Read-only overview dialog; nothing is stored afterwards.
            using (frmObjectsInfo form = new frmObjectsInfo(mInternal))
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Handles enabling or disabling a unit from the SM form. The sender is the edited SMUnit,
        /// and Args holds its list index, whether to refresh the grid and whether to flag a save.
        /// The old OU and enabled state are read before the stored unit is replaced, because the
        /// steps below compare old values with new ones.
        /// </summary>
        private void AddRemoveUnit(object sender, EventArgs e)
        {
            MyEventArgs events = (MyEventArgs)e;
            SMUnit unit = (SMUnit)sender;
            int index = (int)events.Args[0];
            bool updateGrid = (bool)events.Args[1];
            bool needSave = (bool)events.Args[2];
            int oldOU = mExternal._unitList[index].outdoorUnit;
            int newOU = unit.outdoorUnit;
            bool oldEnabled = mExternal._unitList[index].enabled;
            bool newEnabled = unit.enabled;

            // if nothing changed, do nothing
            if (JalvirixSM.SMUnitsEqual(unit, mExternal._unitList[index]))
            {
                // An unchanged unit only triggers a refresh, and only when both flags are set.
                if (updateGrid && needSave)
                {
                    UpdateSignalsGridView(string.Empty, e);
                    UpdateNeedSave(string.Empty, e);
                }
                return;
            }

            // The unit is stored before the signal changes, since UpdateOUSignals reads the
            // enabled flag from _unitList.
            mExternal._unitList[index] = unit;

            //Delete
            if (!mExternal._unitList[index].enabled)
            {
                // A disabled unit loses its signals first, then its OU loses its signal if no
                // other enabled unit uses that OU.
                DeleteUnitSignals(mExternal._unitList[index]);
                UpdateOUSignals(oldOU, newOU, index);
            }
            else if (newEnabled && !oldEnabled)
            {
                // On enabling, the OU signal is created first. CalculteIdToInsert counts OU
                // objects (unitID -1) as lower than any unit, so the unit's signals then land
                // after it. An enabled unit whose other fields changed is only stored here;
                // ModifyUnit is what regenerates its signals.
                UpdateOUSignals(oldOU, newOU, index);
                CreateUnitSignals(mExternal._unitList[index]);
            }

            // The counts are refreshed from the lists after any insert or delete.
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;

            if (updateGrid)
            {
                UpdateSignalsGridView(string.Empty, e);
                UpdateNeedSave(string.Empty, e);
            }
        }

        private void ModifyUnit(object sender, EventArgs e)
        {
            // Regenerates an enabled unit's signals after any change: delete its old signals, fix
            // the OU signals for the old and new outdoor numbers, then create signals for the new
            // settings. A disabled unit is only stored. The save flag is raised even when
            // updateGrid is false.
            MyEventArgs events = (MyEventArgs)e;
            SMUnit unit = (SMUnit)sender;
            int index = (int)events.Args[0];
            bool updateGrid = (bool)events.Args[1];
            int oldOU = mExternal._unitList[index].outdoorUnit;
            int newOU = unit.outdoorUnit;

            // if nothing changed, do nothing
            if (JalvirixSM.SMUnitsEqual(unit, mExternal._unitList[index])) return;

            mExternal._unitList[index] = unit;

            //If disabled device do nothing
            if (!unit.enabled) return;

            // someone have changed any parameter, regenerate signals of index
            DeleteUnitSignals(mExternal._unitList[index]);
            UpdateOUSignals(oldOU, newOU, index);
            CreateUnitSignals(mExternal._unitList[index]);

            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;

            if (updateGrid) UpdateSignalsGridView(string.Empty, e);
            UpdateNeedSave(string.Empty, e);
        }

        private void InitializeUnits(object sender, EventArgs e)
        {
            List<SMUnit> unitsList = (List<SMUnit>)sender;

            // The unit list becomes a copy of the list that was sent.
            mExternal._unitList = unitsList.ToList();

            // cleaning used signals
            List<SMObject> toDeleteSignals = mExternal._smObjects.Where(x => x.unitID != -1 || x.OUid != -1).ToList().OrderByDescending(x => x.configID).ToList(); // descending order at signal config
            // Every unit and OU object is deleted, highest configID first, so DeleteObject's
            // renumbering never shifts an object still waiting to be deleted. Broadcast objects
            // (unitID and OUid both -1) are kept.
            foreach (SMObject sig in toDeleteSignals)
            {
                DeleteObject(sig.configID);
            }

            // OU signals are built first so that each unit's block is inserted after them.
            InitializeOUSignals();


            foreach (SMUnit unit in mExternal._unitList)
            {
                if (unit.enabled)
                {
                    // Units are created in list order; CalculteIdToInsert places each block after
                    // the objects of lower unit indexes.
                    CreateUnitSignals(unit);  // create signals for the unit
                    mInternal.objectsCount = mInternal._bacObjects.Count;
                    mExternal.objectsCount = mExternal._smObjects.Count;
                }
            }

            UpdateSignalsGridView(string.Empty, e);
            UpdateNeedSave(string.Empty, e);
        }

        /// <summary>
        /// Deletes and recreates the eight broadcast pairs at the front of both lists, then
        /// refreshes the counts, flags a save and rebuilds the grid.
        /// </summary>
        private void InitializeBroadcastSignals()
        {
            // clean broadcast
            DeleteBroadcastSignals();

            // added broadcast signals at the first positions
            CreateBroadcastSignals();
            mInternal.objectsCount = mInternal._bacObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            UpdateNeedSave(string.Empty, new EventArgs());
            UpdateSignalsGridView(string.Empty, new EventArgs());
        }

        /// <summary>
        /// Opens a gap at the insertion point in both lists, creates the new objects with
        /// consecutive configIDs from that point, then sorts both lists by configID so list
        /// position and configID agree again. IncrementIdxConfig receives id - 1 and the count to
        /// add; configIDs id to id + count - 1 must be free after it runs.
        /// </summary>
        private void CreateBroadcastSignals()
        {

            // calculate id to insert the unit
            int id = CalculteIdToInsertBroadcast();

            // calc signals to add
            int toAdd = GetSignalsToAddBroadcast();

            // increment conf indexes
            mInternal.IncrementIdxConfig(id - 1, toAdd);
            mExternal.IncrementIdxConfig(id - 1, toAdd);

            // create new signals
            CreateSignalsWithParamsBroadcast(id);

            // sort lists
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
        }


        private int GetSignalsToAddBroadcast()
        {
            // Must equal the number of pairs CreateSignalsWithParamsBroadcast creates.
            return 8; //create 8 BACnet signals related to broadcast
        }

        private int CalculteIdToInsertBroadcast()
        {
            return 0; //in XBin Configuration file, broadcast signals must start at index 0 (the original order never changes)
        }

        private void DeleteBroadcastSignals()
        {
            // Broadcast objects are those with neither a unit nor an OU. Deleting from the highest
            // configID down keeps the remaining targets valid.
            List<SMObject> toDeleteSignals = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid == -1).ToList().OrderByDescending(x => x.configID).ToList(); // descending order at signal config

            foreach (SMObject sig in toDeleteSignals)
            {
                DeleteObject(sig.configID);
            }
        }

        private void ModifyUnitNoUpdate(object sender, EventArgs e)
        {
            // Stores a changed unit and flags a save without deleting or creating any signal.
            MyEventArgs events = (MyEventArgs)e;
            SMUnit unit = (SMUnit)sender;
            int index = (int)events.Args[0];


            // if nothing changed, do nothing
            if (JalvirixSM.SMUnitsEqual(unit, mExternal._unitList[index])) return;

            mExternal._unitList[index] = unit;

            UpdateNeedSave(string.Empty, e);
        }

        #endregion

        #region SM management methods

        private void DeleteUnitSignals(SMUnit unit)
        {

            // Only the SM list is searched; DeleteObject also removes the BACnet partner at the
            // same index.
            List<SMObject> toDeleteSignals = mExternal._smObjects.Where(x => x.unitID == unit.idx).ToList().OrderByDescending(x => x.configID).ToList(); // descending order at signal config

            foreach (SMObject sig in toDeleteSignals)
            {
                DeleteObject(sig.configID);
            }
        }

        /// <summary>
        /// Uses the same gap, create and sort sequence as CreateBroadcastSignals. GetSignalsToAdd
        /// must count exactly the objects CreateSignalsWithParams makes for this unit type, or the
        /// gap and the new configIDs overlap or leave holes.
        /// </summary>
        private void CreateUnitSignals(SMUnit unit)
        {

            // calculate id to insert the unit
            int id = CalculteIdToInsert(unit.idx);

            // calc signals to add
            int toAdd = GetSignalsToAdd(unit);

            // increment conf indexes
            mInternal.IncrementIdxConfig(id - 1, toAdd);
            mExternal.IncrementIdxConfig(id - 1, toAdd);

            // create new signals
            CreateSignalsWithParams(unit, id);

            // sort lists
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// Creates one unit's signals in two passes, BACnet objects first and then SM objects, both
        /// numbered from the same starting configID, so the k-th BACnet object and the k-th SM
        /// object share a configID and form a pair. Both passes must therefore produce the same
        /// number of objects in the same order for every unit type. Example: an IU inserted at
        /// configID 9 gets 24 pairs, with configIDs 9 to 32.
        /// </summary>
        private void CreateSignalsWithParams(SMUnit unit, int configID = -1)
        {

            int configAuxiliar;
            if (configID == -1)   //at the end of the list
            {
                configAuxiliar = mInternal._bacObjects.Count;
            }
            else //at the selected position in the list
            {
                configAuxiliar = configID;
            }

            // add BACnet Objects for SM's signals

            //------------------------
            // Global modes
            //------------------------

            if (unit.type != SMUnitType.ERV)
            {
                // ERV units get no on/off or mode objects. HT units get on/off but no mode, since
                // none of the mode branches covers HT. configAuxiliar++ passes the current value
                // and then advances it, so each call takes the next configID.
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_ONOFF_S, -1,                          // BI
                                     configAuxiliar++, BACNetType.BI, true, -1, 0x02, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_ONOFF_C, -1,                          // BO
                                     configAuxiliar++, BACNetType.BO, true, -1, 0x02, false, false);

                //------------------------
                // Signal specific
                //------------------------
                if (unit.type == SMUnitType.IU)
                {
                    // The stateIndex argument values line up with the numbered entries built in
                    // InitializeStateTexts. Here 0 is multistate entry 0, the mode texts, and 0x02
                    // on the on/off objects is binary entry 2, Off/On.
                    CreateSMBacNetObject(unit.idx, SIG_BAC_SM_MODE_IUAHU_S, -1,             // MI
                                         configAuxiliar++, BACNetType.MI, true, -1, 0, false, false);
                }
                else if (unit.type == SMUnitType.AHU)
                {
                    CreateSMBacNetObject(unit.idx, SIG_BAC_SM_MODE_IUAHU_S, -1,             // MI
                                         configAuxiliar++, BACNetType.MI, true, -1, 0, false, false);
                }
                else if (unit.type == SMUnitType.HE)
                {
                    CreateSMBacNetObject(unit.idx, SIG_BAC_SM_MODE_HE_S, -1,                // MI
                                         configAuxiliar++, BACNetType.MI, true, -1, 0, false, false);
                }
                else if (unit.type == SMUnitType.EHS)
                {
                    CreateSMBacNetObject(unit.idx, SIG_BAC_SM_MODE_EHSERVPLUS_S, -1,        // MI
                                         configAuxiliar++, BACNetType.MI, true, -1, 0, false, false);
                }
                else if (unit.type == SMUnitType.ERV_PLUS)
                {
                    CreateSMBacNetObject(unit.idx, SIG_BAC_SM_MODE_EHSERVPLUS_S, -1,        // MI
                                         configAuxiliar++, BACNetType.MI, true, -1, 0, false, false);
                }
                else if (unit.type == SMUnitType.CHILLER)
                {
                    CreateSMBacNetObject(unit.idx, SIG_BAC_SM_MODE_CHL_S, -1,               // MI
                                         configAuxiliar++, BACNetType.MI, true, -1, 0, false, false);
                }


                if (unit.type == SMUnitType.IU)
                {
                    // Mode commands add a trailing 0 as conversionID and fan-speed commands a
                    // trailing 1; these line up with the order of the mode and fan-speed
                    // remappings added in InitializeConversions.
                    CreateSMBacNetObject(unit.idx, SIG_BAC_SM_MODE_IUAHU_C, -1,             // MO
                                         configAuxiliar++, BACNetType.MO, true, -1, 0, false, false, 0);
                }
                else if (unit.type == SMUnitType.AHU)
                {
                    CreateSMBacNetObject(unit.idx, SIG_BAC_SM_MODE_IUAHU_C, -1,             // MO
                                         configAuxiliar++, BACNetType.MO, true, -1, 0, false, false, 0);
                }
                else if (unit.type == SMUnitType.HE)
                {
                    CreateSMBacNetObject(unit.idx, SIG_BAC_SM_MODE_HE_C, -1,                // MO
                                         configAuxiliar++, BACNetType.MO, true, -1, 0, false, false, 0);
                }
                else if (unit.type == SMUnitType.EHS)
                {
                    CreateSMBacNetObject(unit.idx, SIG_BAC_SM_MODE_EHSERVPLUS_C, -1,        // MO
                                         configAuxiliar++, BACNetType.MO, true, -1, 0, false, false, 0);
                }
                else if (unit.type == SMUnitType.ERV_PLUS)
                {
                    CreateSMBacNetObject(unit.idx, SIG_BAC_SM_MODE_EHSERVPLUS_C, -1,        // MO
                                         configAuxiliar++, BACNetType.MO, true, -1, 0, false, false, 0);
                }
                else if (unit.type == SMUnitType.CHILLER)
                {
                    CreateSMBacNetObject(unit.idx, SIG_BAC_SM_MODE_CHL_C, -1,               // MO
                                         configAuxiliar++, BACNetType.MO, true, -1, 0, false, false, 0);
                }
            }


            // EHS units get setpoint and room temperature only when tempSensor is ENABLED.
            // GetSignalsToAdd tests the same condition, so the two must change together.
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU ||
                (unit.type == SMUnitType.EHS && unit.tempSensor == SMTempSensor.ENABLED))
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_SETPOINT_S, -1,                   // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_SETPOINT_C, -1,                   // AO
                                     configAuxiliar++, BACNetType.AO, true, 62, 255, false, false);
            }

            if (unit.type == SMUnitType.IU)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_FANSPEED_S, -1,                   // MI
                                     configAuxiliar++, BACNetType.MI, true, -1, 1, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_FANSPEED_C, -1,                   // MO
                                     configAuxiliar++, BACNetType.MO, true, -1, 1, false, false, 1);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_AIRDIRECTIONUD_S, -1,             // BI
                                     configAuxiliar++, BACNetType.BI, true, -1, 3, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_AIRDIRECTIONUD_C, -1,             // BO
                                     configAuxiliar++, BACNetType.BO, true, -1, 3, false, false);
            }

            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU ||
                (unit.type == SMUnitType.EHS && unit.tempSensor == SMTempSensor.ENABLED))
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_ROOMTEMP, -1,                     // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
            }

            if (unit.type == SMUnitType.IU)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_S, -1,     // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C, -1,     // AO
                                     configAuxiliar++, BACNetType.AO, true, 62, 255, false, false);
            }
            else if (unit.type == SMUnitType.AHU)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S, -1,    // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C, -1,    // AO
                                     configAuxiliar++, BACNetType.AO, true, 62, 255, false, false);
            }

            if (unit.type == SMUnitType.IU)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_S, -1,     // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_C, -1,     // AO
                                     configAuxiliar++, BACNetType.AO, true, 62, 255, false, false);
            }
            else if (unit.type == SMUnitType.AHU)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_S, -1,    // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C, -1,    // AO
                                     configAuxiliar++, BACNetType.AO, true, 62, 255, false, false);
            }


            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_DISCH_SETPOINT_CURRTEMP, -1,      // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
            }

            // The error code, communication status, RC restriction pair and unit type objects are
            // created for every unit type.
            CreateSMBacNetObject(unit.idx, SIG_BAC_SM_UNITERRORCODE, -1,                    // AI
                                 configAuxiliar++, BACNetType.AI, true, 95, 255, false, false);

            // Chillers add the two slave-chiller error inputs.
            if (unit.type == SMUnitType.CHILLER)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_ERROR_SLAVE_CHILLER, -1,          // AI
                                     configAuxiliar++, BACNetType.AI, true, 95, 255, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_SLAVE_CHILLER_INERROR, -1,        // AI
                                     configAuxiliar++, BACNetType.AI, true, 95, 255, false, false);
            }

            // Filter sign goes to IU, AHU, ERV and ERV+; filter reset below leaves AHU out.
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU ||
               unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_FILTERSIGN, -1,                   // BI 
                                     configAuxiliar++, BACNetType.BI, true, -1, 4, false, false);
            }

            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.ERV ||
               unit.type == SMUnitType.ERV_PLUS)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_FILTERRESET, -1,                  // BO        
                                     configAuxiliar++, BACNetType.BO, true, -1, 5, false, false);
            }
            CreateSMBacNetObject(unit.idx, SIG_BAC_SM_COMMSTATUS, -1,                       // MI
                                 configAuxiliar++, BACNetType.MI, true, -1, 7, false, false);

            CreateSMBacNetObject(unit.idx, SIG_BAC_SM_RCRESTRICTION_S, -1,                  // BI
                                 configAuxiliar++, BACNetType.BI, true, -1, 0x06, false, false);

            CreateSMBacNetObject(unit.idx, SIG_BAC_SM_RCRESTRICTION_C, -1,                  // BO
                                 configAuxiliar++, BACNetType.BO, true, -1, 0x06, false, false);

            if (unit.type == SMUnitType.IU)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_BUZZERSOUND, -1,                  // BO        
                                     configAuxiliar++, BACNetType.BO, true, -1, 7, false, false);
            }

            CreateSMBacNetObject(unit.idx, SIG_BAC_SM_UNIT_TYPE, -1,                        // MI
                                 configAuxiliar++, BACNetType.MI, true, -1, 0x02, false, false);

            // Hot-water objects are for HE, HT and EHS; the mode and setpoint variants below pick
            // either the HE/HT version or the EHS version.
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT
                || unit.type == SMUnitType.EHS)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_HOTWATER_ONOFF_S, -1,             // BI
                                     configAuxiliar++, BACNetType.BI, true, -1, 0x02, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_HOTWATER_ONOFF_C, -1,             // BO
                                     configAuxiliar++, BACNetType.BO, true, -1, 0x02, false, false);
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_HOTWATER_MODE_HEHT_S, -1,         // MI
                                     configAuxiliar++, BACNetType.MI, true, -1, 0x03, false, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_HOTWATER_MODE_EHS_S, -1,          // MI
                                     configAuxiliar++, BACNetType.MI, true, -1, 0x04, false, false);
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_HOTWATER_MODE_HEHT_C, -1,         // MO
                                     configAuxiliar++, BACNetType.MO, true, -1, 0x03, false, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_HOTWATER_MODE_EHT_C, -1,          // MO
                                      configAuxiliar++, BACNetType.MO, true, -1, 0x04, false, false);
            }

            if (unit.type == SMUnitType.HE)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_HOTWATER_SETPOINT_HE_S, -1,       // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
            }
            else if (unit.type == SMUnitType.HT)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_HOTWATER_SETPOINT_HT_S, -1,       // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_HOTWATER_SETPOINT_EHS_S, -1,      // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
            }

            if (unit.type == SMUnitType.HE)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_HOTWATER_SETPOINT_HE_C, -1,       //  AO
                                     configAuxiliar++, BACNetType.AO, true, 62, 255, false, false);
            }
            else if (unit.type == SMUnitType.HT)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_HOTWATER_SETPOINT_HT_C, -1,       // AO
                                     configAuxiliar++, BACNetType.AO, true, 62, 255, false, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_HOTWATER_SETPOINT_EHS_C, -1,      // AO
                                     configAuxiliar++, BACNetType.AO, true, 62, 255, false, false);
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_HOTWATER_CURRTEMP, -1,            // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_WATERIN_TEMP, -1,                 // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_WATEROUT_TEMP, -1,                // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
            }

            // Water-out setpoints add CHILLER to the hot-water unit types, and the chiller also
            // gets the average water-out temperature.
            if (unit.type == SMUnitType.HE)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_WATEROUT_SETPOINT_HE_S, -1,       // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
            }
            else if (unit.type == SMUnitType.HT)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_WATEROUT_SETPOINT_HT_S, -1,       // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_WATEROUT_SETPOINT_EHS_S, -1,      // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
            }
            else if (unit.type == SMUnitType.CHILLER)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_S, -1,    // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
            }

            if (unit.type == SMUnitType.HE)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_WATEROUT_SETPOINT_HE_C, -1,       // AO
                                     configAuxiliar++, BACNetType.AO, true, 62, 255, false, false);
            }
            else if (unit.type == SMUnitType.HT)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_WATEROUT_SETPOINT_HT_C, -1,       // AO
                                     configAuxiliar++, BACNetType.AO, true, 62, 255, false, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_WATEROUT_SETPOINT_EHS_C, -1,      // AO
                                     configAuxiliar++, BACNetType.AO, true, 62, 255, false, false);
            }
            else if (unit.type == SMUnitType.CHILLER)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_C, -1,    // AO
                                     configAuxiliar++, BACNetType.AO, true, 62, 255, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_WATEROUT_AVERAGE_TEMP, -1,        // AI
                                     configAuxiliar++, BACNetType.AI, true, 62, 255, false, false);
            }

            // The ventilation on/off, mode and fan-speed pairs are only for ERV and ERV+.
            if (unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_VENT_ONOFF_S, -1,
                                     configAuxiliar++, BACNetType.BI, true, -1, 0x02, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_VENT_ONOFF_C, -1,
                                     configAuxiliar++, BACNetType.BO, true, -1, 0x02, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_VENT_MODE_S, -1,
                                     configAuxiliar++, BACNetType.MI, true, -1, 0x05, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_VENT_MODE_C, -1,
                                     configAuxiliar++, BACNetType.MO, true, -1, 0x05, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_VENT_FANSPEED_S, -1,
                                     configAuxiliar++, BACNetType.MI, true, -1, 0x06, false, false);
                CreateSMBacNetObject(unit.idx, SIG_BAC_SM_VENT_FANSPEED_C, -1,
                                     configAuxiliar++, BACNetType.MO, true, -1, 0x06, false, false);
            }

            // create external objects (SM protocol)
            if (configID == -1)   //at the end of the list
            {
                // The SM pass restarts from the same configID, so its objects take the same
                // configIDs as the BACnet objects just created.
                configAuxiliar = mExternal._smObjects.Count;
            }
            else //at the selected position in the list
            {
                configAuxiliar = configID;
            }

            // The SM pass mirrors the BACnet pass's unit-type conditions. A signal added to one
            // pass without the other shifts every later pair of this unit.
            if (unit.type != SMUnitType.ERV)
            {
                //------------------------
                // Global modes
                //------------------------
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 0, 0);     //BI(ext) - BI(int)
                // C# evaluates arguments left to right, so the first argument reads configAuxiliar
                // and the second reads the same value before incrementing it. Each SM object
                // therefore gets the same configID in both positions.
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 0, 1);    //BO(ext) - BO(int)

                if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
                {
                    // The eighth argument equals the SIG_BAC_SM constant of the paired BACnet
                    // object (2 for IU/AHU mode status, 3 for HE). The seventh is a separate
                    // SM-side number shared by a feature's status and command objects.
                    mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 1, 2, -1, 0, true); //MO(ext) - MI(int)
                }
                else if (unit.type == SMUnitType.HE)
                {
                    mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 1, 3, -1, 0, true); //MO(ext) - MI(int)
                }
                else if (unit.type == SMUnitType.EHS || unit.type == SMUnitType.ERV_PLUS)
                {
                    mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 1, 4, -1, 0, true); //MO(ext) - MI(int)
                }
                else if (unit.type == SMUnitType.CHILLER)
                {
                    mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 1, 5, -1, 0, true); //MO(ext) - MI(int)
                }

                // HT is skipped explicitly here, matching the BACnet pass, where no mode command
                // branch covers HT.
                if (unit.type != SMUnitType.HT)
                {
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
                    {
                        mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 1, 6); //MO(ext) - MO(int)
                    }
                    else if (unit.type == SMUnitType.HE)
                    {
                        mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 1, 7); //MO(ext) - MO(int)
                    }
                    else if (unit.type == SMUnitType.EHS || unit.type == SMUnitType.ERV_PLUS)
                    {
                        mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 1, 8); //MO(ext) - MO(int)
                    }
                    else if (unit.type == SMUnitType.CHILLER)
                    {
                        mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 1, 9); //MO(ext) - MO(int)
                    }
                }
            }

            //------------------------
            // Signal specific
            //------------------------
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU ||
                (unit.type == SMUnitType.EHS && unit.tempSensor == SMTempSensor.ENABLED))
            {
                // From here on, the BACnet signal is given by its constant. The seventh argument
                // repeats across a feature's status and command objects, for example 2 for both
                // setpoint objects.
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 2, SIG_BAC_SM_SETPOINT_S, -1, -1, false);   //AI(ext) - AI(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 2, SIG_BAC_SM_SETPOINT_C, -1, -1, false);  //AO(ext) - AO(int)
            }

            if (unit.type == SMUnitType.IU)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 3, SIG_BAC_SM_FANSPEED_S, -1, 1, true);    //MO(ext) - MI(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 3, SIG_BAC_SM_FANSPEED_C);   //MO(ext) - MO(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 4, SIG_BAC_SM_AIRDIRECTIONUD_S, -1, -1, false); //BO(ext) - BI(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 4, SIG_BAC_SM_AIRDIRECTIONUD_C);  //BO(ext) - BO(int)
            }

            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU ||
                (unit.type == SMUnitType.EHS && unit.tempSensor == SMTempSensor.ENABLED))
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 5, SIG_BAC_SM_ROOMTEMP, -1, -1, false);  // AI(ext) - AI(int)
            }

            if (unit.type == SMUnitType.IU)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 6, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_S, -1, -1, false);  //AI(ext) - AI(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 6, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C, -1, -1, false); //AO(ext) - AO(int)
            }
            else if (unit.type == SMUnitType.AHU)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 6, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S, -1, -1, false); //AI(ext) - AI(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 6, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C, -1, -1, false); //AO(ext) - AO(int)
            }

            if (unit.type == SMUnitType.IU)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 7, SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_S, -1, -1, false); // AI(ext) - AI(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 7, SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_C, -1, -1, false); //AO(ext) - AO(int)
            }
            else if (unit.type == SMUnitType.AHU)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 7, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_S, -1, -1, false); // AI(ext) - AI(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 7, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C, -1, -1, false); // AO(ext) - AO(int)
            }

            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 8, SIG_BAC_SM_DISCH_SETPOINT_CURRTEMP, -1, -1, false); // AI(ext) - AI(int)
            }

            // Created for every unit type, matching the unconditional error-code object in the
            // BACnet pass.
            mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 9, SIG_BAC_SM_UNITERRORCODE, -1, -1, false); //AI(ext) - AI(int)

            if (unit.type == SMUnitType.CHILLER)
            {
                // SIG_BAC_SM_SETPOINT_S and _C (10 and 11) are used here only as SM-side numbers,
                // not as setpoint signals; several later calls reuse constants the same way.
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_SETPOINT_S, SIG_BAC_SM_ERROR_SLAVE_CHILLER, -1, -1, false); //AI(ext) - AI(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_SETPOINT_C, SIG_BAC_SM_SLAVE_CHILLER_INERROR, -1, -1, false); //AI(ext) - AI(int)
            }

            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU ||
               unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_FANSPEED_S, SIG_BAC_SM_FILTERSIGN, -1, -1, false); // BI(ext) - BI(int)
            }

            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.ERV ||
               unit.type == SMUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, SIG_BAC_SM_FANSPEED_C, SIG_BAC_SM_FILTERRESET, -1, -1, false); // BO(ext) - BO(int)
            }

            mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_AIRDIRECTIONUD_S, SIG_BAC_SM_COMMSTATUS, -1, -1, false); // MI(ext) - MI(int)

            mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_AIRDIRECTIONUD_C, SIG_BAC_SM_RCRESTRICTION_S, -1, -1, false); // BI(ext) - BI(int)
            mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, SIG_BAC_SM_AIRDIRECTIONUD_C, SIG_BAC_SM_RCRESTRICTION_C, -1, -1, false); // BO(ext) - BO(int)

            if (unit.type == SMUnitType.IU)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, SIG_BAC_SM_ROOMTEMP, SIG_BAC_SM_BUZZERSOUND, -1, -1, false); // BO(ext) - BO(int)
            }

            mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_S, SIG_BAC_SM_UNIT_TYPE, -1, -1, false); // MI(ext) - MI(int)

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT
                || unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C, SIG_BAC_SM_HOTWATER_ONOFF_S, -1, -1, false); // BI(ext) - BI(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C, SIG_BAC_SM_HOTWATER_ONOFF_C, -1, -1, false); // BO(ext) - BO(int)
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S, SIG_BAC_SM_HOTWATER_MODE_HEHT_S, -1, -1, false); // MI(ext) - MI(int)
            }
            else if (unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S, SIG_BAC_SM_HOTWATER_MODE_EHS_S, -1, -1, false); // MI(ext) - MI(int)
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S, SIG_BAC_SM_HOTWATER_MODE_HEHT_C, -1, -1, false); // MO(ext) - MO(int)
            }
            else if (unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S, SIG_BAC_SM_HOTWATER_MODE_EHT_C, -1, -1, false); // MO(ext) - MO(int)
            }

            if (unit.type == SMUnitType.HE)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 20, SIG_BAC_SM_HOTWATER_SETPOINT_HE_S, -1, -1, false); // AI(ext) - AI(int)
            }
            else if (unit.type == SMUnitType.HT)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 20, SIG_BAC_SM_HOTWATER_SETPOINT_HT_S, -1, -1, false); // AI(ext) - AI(int)
            }
            else if (unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 20, SIG_BAC_SM_HOTWATER_SETPOINT_EHS_S, -1, -1, false); // AI(ext) - AI(int)
            }

            if (unit.type == SMUnitType.HE)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 20, SIG_BAC_SM_HOTWATER_SETPOINT_HE_C, -1, -1, false); // AO(ext) - AO(int)
            }
            else if (unit.type == SMUnitType.HT)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 20, SIG_BAC_SM_HOTWATER_SETPOINT_HT_C, -1, -1, false); // AO(ext) - AO(int)
            }
            else if (unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 20, SIG_BAC_SM_HOTWATER_SETPOINT_EHS_C, -1, -1, false); // AO(ext) - AO(int)
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_S, SIG_BAC_SM_HOTWATER_CURRTEMP, -1, -1, false); // AI(ext) - AI(int)
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_C, SIG_BAC_SM_WATERIN_TEMP, -1, -1, false); // AI(ext) - AI(int)
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_S, SIG_BAC_SM_WATEROUT_TEMP, -1, -1, false); // AI(ext) - AI(int)
            }

            if (unit.type == SMUnitType.HE)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 24, SIG_BAC_SM_WATEROUT_SETPOINT_HE_S, -1, -1, false); // AI(ext) - AI(int)
            }
            else if (unit.type == SMUnitType.HT)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 24, SIG_BAC_SM_WATEROUT_SETPOINT_HT_S, -1, -1, false); // AI(ext) - AI(int)
            }
            else if (unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 24, SIG_BAC_SM_WATEROUT_SETPOINT_EHS_S, -1, -1, false); // AI(ext) - AI(int)
            }
            else if (unit.type == SMUnitType.CHILLER)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, 24, SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_S, -1, -1, false); // AI(ext) - AI(int)
            }

            if (unit.type == SMUnitType.HE)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 24, SIG_BAC_SM_WATEROUT_SETPOINT_HE_C, -1, -1, false); // AO(ext) - AO(int)
            }
            else if (unit.type == SMUnitType.HT)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 24, SIG_BAC_SM_WATEROUT_SETPOINT_HT_C, -1, -1, false); // AO(ext) - AO(int)
            }
            else if (unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 24, SIG_BAC_SM_WATEROUT_SETPOINT_EHS_C, -1, -1, false); // AO(ext) - AO(int)
            }
            else if (unit.type == SMUnitType.CHILLER)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, 24, SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_C, -1, -1, false); // AO(ext) - AO(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_DISCH_SETPOINT_CURRTEMP, SIG_BAC_SM_WATEROUT_AVERAGE_TEMP, -1, -1, false); // AI(ext) - AI(int)
            }

            // The ventilation pairs close the block for ERV and ERV+, in the same position as in
            // the BACnet pass.
            if (unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_UNITERRORCODE, SIG_BAC_SM_VENT_ONOFF_S, -1, -1, false);  // BI(ext) - BI(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, SIG_BAC_SM_UNITERRORCODE, SIG_BAC_SM_VENT_ONOFF_C, -1, -1, false); // BO(ext) - BO(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_ERROR_SLAVE_CHILLER, SIG_BAC_SM_VENT_MODE_S, -1, -1, false);      // MI(ext) - MI(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, SIG_BAC_SM_ERROR_SLAVE_CHILLER, SIG_BAC_SM_VENT_MODE_C, -1, -1, false);     // MO(ext) - MO(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, true, SIG_BAC_SM_SLAVE_CHILLER_INERROR, SIG_BAC_SM_VENT_FANSPEED_S, -1, -1, false);  // MI(ext) - MI(int)
                mExternal.CreateSMObject(configAuxiliar, configAuxiliar++, unit.idx, false, true, false, SIG_BAC_SM_SLAVE_CHILLER_INERROR, SIG_BAC_SM_VENT_FANSPEED_C, -1, -1, false); // MO(ext) - MO(int)
            }

        }

        /// <summary>
        /// Creates the eight broadcast pairs at consecutive configIDs starting from position (or at
        /// the end for -1), BACnet first, then SM with the same numbering. They are marked virtual
        /// and general, which sets their row color and selects the broadcast allowed-values text.
        /// </summary>
        private void CreateSignalsWithParamsBroadcast(int position)
        {

            int config;
            if (position == -1)   //at the end of the list
            {
                config = mInternal._bacObjects.Count;
            }
            else //at the selected position in the list
            {
                config = position;
            }
            // create internal objects
            // general - 0 to 7
            CreateSMBacNetObject(-1, SIG_BAC_SM_GLOBAL_ONOFF, -1,                           // BO
                                 config++, BACNetType.BO, true, -1, 0x02, true, true);
            CreateSMBacNetObject(-1, SIG_BAC_SM_GLOBAL_MODE, -1,                            // MO
                                 config++, BACNetType.MO, true, -1, 0, true, true, 0);
            CreateSMBacNetObject(-1, SIG_BAC_SM_GLOBAL_FANSPEED, -1,                        // MO
                                 config++, BACNetType.MO, true, -1, 1, true, true, 1);
            CreateSMBacNetObject(-1, SIG_BAC_SM_GLOBAL_VANEPOS, -1,                         // BO        
                                 config++, BACNetType.BO, true, -1, 0x03, true, true);
            CreateSMBacNetObject(-1, SIG_BAC_SM_GLOBAL_SETPOINT, -1,                        // AO
                                 config++, BACNetType.AO, true, 62, 255, true, true);
            CreateSMBacNetObject(-1, SIG_BAC_SM_GLOBAL_VENT, -1,                            // BO
                                 config++, BACNetType.BO, true, -1, 0x02, true, true);
            CreateSMBacNetObject(-1, SIG_BAC_SM_GLOBAL_HOTWATER, -1,                        // BO
                                 config++, BACNetType.BO, true, -1, 0x02, true, true);
            // The addressing-error input passes stateIndex -1, unlike the other broadcast objects.
            CreateSMBacNetObject(-1, SIG_BAC_SM_GLOBAL_OU_ADDR_ERR, -1,                     // BI
                                 config++, BACNetType.BI, true, -1, -1, true, true);


            if (position == -1)   //at the end of the list
            {
                config = mInternal._bacObjects.Count;
            }
            else //at the selected position in the list
            {
                config = position;
            }
            // create external objects
            // general - 0 to 7
            mExternal.CreateSMObject(config, config++, -1, true, true, false, 1, 0);     //BO - MO
            mExternal.CreateSMObject(config, config++, -1, true, true, false, 2, 1);     //MO - MO
            mExternal.CreateSMObject(config, config++, -1, true, true, false, 3, 2);     //MO - MO
            mExternal.CreateSMObject(config, config++, -1, true, true, false, 4, 3);     //BO - BO
            mExternal.CreateSMObject(config, config++, -1, true, true, false, 5, 4);     //AO - AO
            mExternal.CreateSMObject(config, config++, -1, true, true, false, 6, 5);     //BO - BO
            mExternal.CreateSMObject(config, config++, -1, true, true, false, 7, 6);     //BO - BO
            mExternal.CreateSMObject(config, config++, -1, true, true, true, 0, 7);      //BI - BI

        }

        /// <summary>
        /// Wraps mInternal.CreateBacNetObject with a generated name, BACnet instance and
        /// allowed-values text for the unit and signal, passing the configID in two ID positions.
        /// ouIndex only affects the allowed-values choice, since the name and instance are built
        /// without it; OU objects are created by CreateThisOUSignals instead.
        /// </summary>
        private void CreateSMBacNetObject(int unitIdx, int idxSignal, int ouIndex, int idxConfigOffset, BACNetType type, bool active, int units, int stateIndex, bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
        {
            mInternal.CreateBacNetObject(GetBACNameFromIndex(unitIdx, idxSignal), type, active, units, stateIndex, -1, "", idxConfigOffset, idxConfigOffset, isVirtual, true, GetBACInstanceFromSMUnit(unitIdx, idxSignal), -1, isGeneral, GetAllowedValues(isGeneral, ouIndex != -1, idxSignal), conversionID, conversionInverted);
        }


        /// <summary>
        /// Mount a correct instance number for a SM object
        /// </summary>
        private int GetBACInstanceFromSMUnit(int unitIndex, int signalIndex = 0, int ouIndex = -1)
        {
            // Unit objects get (unitIndex + 1) * 100 plus a per-signal offset, so each unit owns
            // its own hundred. Example: unit index 2 with room temperature gives 3 * 100 + 1 =
            // 301. Offsets repeat across object types (setpoint status and command both use 0),
            // but for an IU the offsets within each object type are all different.
            if (unitIndex != -1)
            {
                int instanceInt;
                switch (signalIndex)
                {
                    case SIG_BAC_SM_ONOFF_S:
                        instanceInt = 0;
                        break;
                    case SIG_BAC_SM_ONOFF_C:
                        instanceInt = 0;
                        break;
                    case SIG_BAC_SM_MODE_IUAHU_S:
                        instanceInt = 0;
                        break;
                    case SIG_BAC_SM_MODE_HE_S:
                        instanceInt = 0;
                        break;
                    case SIG_BAC_SM_MODE_EHSERVPLUS_S:
                        instanceInt = 0;
                        break;
                    case SIG_BAC_SM_MODE_CHL_S:
                        instanceInt = 0;
                        break;
                    case SIG_BAC_SM_MODE_IUAHU_C:
                        instanceInt = 0;
                        break;
                    case SIG_BAC_SM_MODE_HE_C:
                        instanceInt = 0;
                        break;
                    case SIG_BAC_SM_MODE_EHSERVPLUS_C:
                        instanceInt = 0;
                        break;
                    case SIG_BAC_SM_MODE_CHL_C:
                        instanceInt = 0;
                        break;
                    case SIG_BAC_SM_SETPOINT_S:
                        instanceInt = 0;
                        break;
                    case SIG_BAC_SM_SETPOINT_C:
                        instanceInt = 0;
                        break;
                    case SIG_BAC_SM_FANSPEED_S:
                        instanceInt = 1;
                        break;
                    case SIG_BAC_SM_FANSPEED_C:
                        instanceInt = 1;
                        break;
                    case SIG_BAC_SM_AIRDIRECTIONUD_S:
                        instanceInt = 1;
                        break;
                    case SIG_BAC_SM_AIRDIRECTIONUD_C:
                        instanceInt = 1;
                        break;
                    case SIG_BAC_SM_ROOMTEMP:
                        instanceInt = 1;
                        break;
                    case SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_S:
                        instanceInt = 2;
                        break;
                    case SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C:
                        instanceInt = 1;
                        break;
                    case SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S:
                        instanceInt = 2;
                        break;
                    case SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C:
                        instanceInt = 1;
                        break;
                    case SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_S:
                        instanceInt = 3;
                        break;
                    case SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_C:
                        instanceInt = 2;
                        break;
                    case SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_S:
                        instanceInt = 3;
                        break;
                    case SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C:
                        instanceInt = 2;
                        break;
                    case SIG_BAC_SM_DISCH_SETPOINT_CURRTEMP:
                        instanceInt = 4;
                        break;
                    case SIG_BAC_SM_UNITERRORCODE:
                        instanceInt = 5;
                        break;
                    case SIG_BAC_SM_ERROR_SLAVE_CHILLER:
                        instanceInt = 6;
                        break;
                    case SIG_BAC_SM_SLAVE_CHILLER_INERROR:
                        instanceInt = 7;
                        break;
                    case SIG_BAC_SM_FILTERSIGN:
                        instanceInt = 2;
                        break;
                    case SIG_BAC_SM_FILTERRESET:
                        instanceInt = 2;
                        break;
                    case SIG_BAC_SM_COMMSTATUS:
                        instanceInt = 2;
                        break;
                    case SIG_BAC_SM_RCRESTRICTION_S:
                        instanceInt = 3;
                        break;
                    case SIG_BAC_SM_RCRESTRICTION_C:
                        instanceInt = 3;
                        break;
                    case SIG_BAC_SM_BUZZERSOUND:
                        instanceInt = 4;
                        break;
                    case SIG_BAC_SM_UNIT_TYPE:
                        instanceInt = 3;
                        break;
                    case SIG_BAC_SM_HOTWATER_ONOFF_S:
                        instanceInt = 4;
                        break;
                    case SIG_BAC_SM_HOTWATER_ONOFF_C:
                        instanceInt = 5;
                        break;
                    case SIG_BAC_SM_HOTWATER_MODE_HEHT_S:
                        instanceInt = 4;
                        break;
                    case SIG_BAC_SM_HOTWATER_MODE_EHS_S:
                        instanceInt = 4;
                        break;
                    case SIG_BAC_SM_HOTWATER_MODE_HEHT_C:
                        instanceInt = 2;
                        break;
                    case SIG_BAC_SM_HOTWATER_MODE_EHT_C:
                        instanceInt = 2;
                        break;
                    case SIG_BAC_SM_HOTWATER_SETPOINT_HE_S:
                        instanceInt = 8;
                        break;
                    case SIG_BAC_SM_HOTWATER_SETPOINT_HT_S:
                        instanceInt = 8;
                        break;
                    case SIG_BAC_SM_HOTWATER_SETPOINT_EHS_S:
                        instanceInt = 8;
                        break;
                    case SIG_BAC_SM_HOTWATER_SETPOINT_HE_C:
                        instanceInt = 3;
                        break;
                    case SIG_BAC_SM_HOTWATER_SETPOINT_HT_C:
                        instanceInt = 3;
                        break;
                    case SIG_BAC_SM_HOTWATER_SETPOINT_EHS_C:
                        instanceInt = 3;
                        break;
                    case SIG_BAC_SM_HOTWATER_CURRTEMP:
                        instanceInt = 9;
                        break;
                    case SIG_BAC_SM_WATERIN_TEMP:
                        instanceInt = 10;
                        break;
                    case SIG_BAC_SM_WATEROUT_TEMP:
                        instanceInt = 11;
                        break;
                    case SIG_BAC_SM_WATEROUT_SETPOINT_HE_S:
                        instanceInt = 12;
                        break;
                    case SIG_BAC_SM_WATEROUT_SETPOINT_HT_S:
                        instanceInt = 12;
                        break;
                    case SIG_BAC_SM_WATEROUT_SETPOINT_EHS_S:
                        instanceInt = 12;
                        break;
                    case SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_S:
                        instanceInt = 12;
                        break;
                    case SIG_BAC_SM_WATEROUT_SETPOINT_HE_C:
                        instanceInt = 4;
                        break;
                    case SIG_BAC_SM_WATEROUT_SETPOINT_HT_C:
                        instanceInt = 4;
                        break;
                    case SIG_BAC_SM_WATEROUT_SETPOINT_EHS_C:
                        instanceInt = 4;
                        break;
                    case SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_C:
                        instanceInt = 4;
                        break;
                    case SIG_BAC_SM_WATEROUT_AVERAGE_TEMP:
                        instanceInt = 13;
                        break;
                    case SIG_BAC_SM_VENT_ONOFF_S:
                        instanceInt = 5;
                        break;
                    case SIG_BAC_SM_VENT_ONOFF_C:
                        instanceInt = 6;
                        break;
                    case SIG_BAC_SM_VENT_MODE_S:
                        instanceInt = 5;
                        break;
                    case SIG_BAC_SM_VENT_MODE_C:
                        instanceInt = 3;
                        break;
                    case SIG_BAC_SM_VENT_FANSPEED_S:
                        instanceInt = 6;
                        break;
                    case SIG_BAC_SM_VENT_FANSPEED_C:
                        instanceInt = 4;
                        break;
                    default:
                        instanceInt = 0;
                        break;
                }
                // Signal indices with no case take offset 0 through the default branch.
                return (unitIndex + 1) * 100 + instanceInt;
            }
            // here we have the OU value
            if (ouIndex != -1)
            {
                // An OU object uses its OU index itself as the instance: OU 3 gets instance 3.
                return ouIndex;
            }
            // Broadcast objects map their global index to a fixed instance: GLOBAL_OU_ADDR_ERR (7)
            // gets 16, and unlisted indices get 0.
            switch (signalIndex)
            {
                case 0: return 0;
                case 1: return 0;
                case 2: return 1;
                case 3: return 1;
                case 4: return 0;
                case 5: return 2;
                case 6: return 3;
                case 7: return 16;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Get a Signal name from a SM signal index and a unit Index
        /// </summary>
        private string GetBACNameFromIndex(int unitIdx, int signalSpecIndex, int outdoorIndex = -1)
        {
            // unitIdx must be a list position in _unitList, not an idx value. The prefix is "O",
            // the two-digit outdoor number, "U" and the two-digit indoor number. Example: outdoor
            // 1, indoor 5 and room temperature give "O01U05_Room_Temperature". Numbers above 99
            // print in full, since "00" only sets a minimum width.
            if (unitIdx != -1)
            {
                SMUnit unit = mExternal._unitList[unitIdx];
                string modOU = "O" + unit.outdoorUnit.ToString("00") + "U" + unit.indoorUnit.ToString("00");

                switch (signalSpecIndex)
                {
                    case SIG_BAC_SM_ONOFF_S:
                        return modOU + "_On/Off_S";                             //BI - X - On/Off_S
                    case SIG_BAC_SM_ONOFF_C:
                        return modOU + "_On/Off_C";                             //BO - X - On/Off_C
                    case SIG_BAC_SM_MODE_IUAHU_S:
                        return modOU + "_Mode IU/AHU_S";                        //MI - X - Mode IU/AHU_S              
                    case SIG_BAC_SM_MODE_HE_S:
                        return modOU + "_Mode HE_S";                            //MI - X - Mode HE_S                   
                    case SIG_BAC_SM_MODE_EHSERVPLUS_S:
                        return modOU + "_Mode EHS/ERV+_S";                      //MI - X - Mode EHS/ERV+_S                
                    case SIG_BAC_SM_MODE_CHL_S:
                        return modOU + "_Mode CHILLER_S";                       //MI - X - Mode CHILLER_S                   
                    case SIG_BAC_SM_MODE_IUAHU_C:
                        return modOU + "_Mode IU/AHU_C";                        //MO - X - Mode IU/AHU_C                
                    case SIG_BAC_SM_MODE_HE_C:
                        return modOU + "_Mode HE_C";                            //MO - X - Mode HE_C                 
                    case SIG_BAC_SM_MODE_EHSERVPLUS_C:
                        return modOU + "_Mode EHS/ERV+_C";                      //MO - X - Mode EHS/ERV+_C                
                    case SIG_BAC_SM_MODE_CHL_C:
                        return modOU + "_Mode CHILLER_C";                       //MO - X - Mode CHILLER_C               
                    case SIG_BAC_SM_SETPOINT_S:
                        return modOU + "_Setpoint_S";                           //AI - X - Setpoint_S              
                    case SIG_BAC_SM_SETPOINT_C:
                        return modOU + "_Setpoint_C";                           //AO - X - Setpoint_C                 
                    case SIG_BAC_SM_FANSPEED_S:
                        return modOU + "_FanSpeed_S";                           //MI - X - FanSpeed_S                
                    case SIG_BAC_SM_FANSPEED_C:
                        return modOU + "_FanSpeed_C";                           //MO - X - FanSpeed_C               
                    case SIG_BAC_SM_AIRDIRECTIONUD_S:
                        return modOU + "_Vane position swing_S";                //BI - X - Vane position swing_S              
                    case SIG_BAC_SM_AIRDIRECTIONUD_C:
                        return modOU + "_Vane position swing_C";                //BO - X - Vane position swing_C              
                    case SIG_BAC_SM_ROOMTEMP:
                        return modOU + "_Room_Temperature";                     //AI - X - Room_Temperature                
                    case SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_S:
                        return modOU + "_Disch.Setpoint Cool IU_S";             //AI - X - Disch.Setpoint Cool IU_S               
                    case SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C:
                        return modOU + "_Disch.Setpoint Cool IU_C";             //AO - X - Disch.Setpoint Cool IU_C                
                    case SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S:
                        return modOU + "_Disch.Setpoint Cool AHU_S";            //AI - X - Disch.Setpoint Cool AHU_S              
                    case SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C:
                        return modOU + "_Disch.Setpoint Cool AHU_C";            //AO - X - Disch.Setpoint Cool AHU_C             
                    case SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_S:
                        return modOU + "_Disch.Setpoint Heat IU_S";             //AI - X - Disch.Setpoint Heat IU_S            
                    case SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_C:
                        return modOU + "_Disch.Setpoint Heat IU_C";             //AO - X - Disch.Setpoint Heat IU_C             
                    case SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_S:
                        return modOU + "_Disch.Setpoint Heat AHU_S";            //AI - X - Disch.Setpoint Heat AHU_S              
                    case SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C:
                        return modOU + "_Disch.Setpoint Heat AHU_C";            //AO - X - Disch.Setpoint Heat AHU_C              
                    case SIG_BAC_SM_DISCH_SETPOINT_CURRTEMP:
                        return modOU + "_Disch. Current Temp.";                 //AI - X - Disch. Current Temp.               
                    case SIG_BAC_SM_UNITERRORCODE:
                        return modOU + "_Unit Error code";                      //AI - X - Unit Error code               
                    case SIG_BAC_SM_ERROR_SLAVE_CHILLER:
                        return modOU + "_Error Slave Chiller Unit";             //AI - X - Error Slave Chiller Unit               
                    case SIG_BAC_SM_SLAVE_CHILLER_INERROR:
                        return modOU + "_Slave Chiller in Error";               //AI - X - Slave Chiller in Error               
                    case SIG_BAC_SM_FILTERSIGN:
                        return modOU + "_FilterSign";                           //BI - X - FilterSign               
                    case SIG_BAC_SM_FILTERRESET:
                        return modOU + "_FilterReset";                          //BO - X - FilterReset              
                    case SIG_BAC_SM_COMMSTATUS:
                        return modOU + "_Communication Status";                 //MI - X - Communication Status               
                    case SIG_BAC_SM_RCRESTRICTION_S:
                        return modOU + "_RC Restriction_S";                     //BI - X - RC Restriction_S           
                    case SIG_BAC_SM_RCRESTRICTION_C:
                        return modOU + "_RC Restriction_C";                     //BO - X - RC Restriction_C            
                    case SIG_BAC_SM_BUZZERSOUND:
                        return modOU + "_Buzzer Sound";                         //BO - X - Buzzer Sound               
                    case SIG_BAC_SM_UNIT_TYPE:
                        return modOU + "_Unit type";                            //MI - X - Unit type                
                    case SIG_BAC_SM_HOTWATER_ONOFF_S:
                        return modOU + "_HotWater On/Off_S";                    //BI - X - HotWater On/Off_S                
                    case SIG_BAC_SM_HOTWATER_ONOFF_C:
                        return modOU + "_HotWater On/Off_C";                    //BO - X - HotWater On/Off_C                
                    case SIG_BAC_SM_HOTWATER_MODE_HEHT_S:
                        return modOU + "_HotWater Mode HE/HT_S";                //MI - X - HotWater Mode HE/HT_S                
                    case SIG_BAC_SM_HOTWATER_MODE_EHS_S:
                        return modOU + "_HotWater Mode EHS_S";                  //MI - X - HotWater Mode EHS_S                
                    case SIG_BAC_SM_HOTWATER_MODE_HEHT_C:
                        return modOU + "_HotWater Mode HE/HT_C";                //MO - X - HotWater Mode HE/HT_C             
                    case SIG_BAC_SM_HOTWATER_MODE_EHT_C:
                        return modOU + "_HotWater Mode EHS_C";                  //MO - X - HotWater Mode EHS_C                
                    case SIG_BAC_SM_HOTWATER_SETPOINT_HE_S:
                        return modOU + "_HotWater Setpoint HE_S";               //AI - X - HotWater Setpoint HE_S                
                    case SIG_BAC_SM_HOTWATER_SETPOINT_HT_S:
                        return modOU + "_HotWater Setpoint HT_S";               //AI - X - HotWater Setpoint HT_S               
                    case SIG_BAC_SM_HOTWATER_SETPOINT_EHS_S:
                        return modOU + "_HotWater Setpoint EHS_S";              //AI - X - HotWater Setpoint EHS_S            
                    case SIG_BAC_SM_HOTWATER_SETPOINT_HE_C:
                        return modOU + "_HotWater Setpoint HE_C";               //AO - X - HotWater Setpoint HE_C                
                    case SIG_BAC_SM_HOTWATER_SETPOINT_HT_C:
                        return modOU + "_HotWater Setpoint HT_C";               //AO - X - HotWater Setpoint HT_C                
                    case SIG_BAC_SM_HOTWATER_SETPOINT_EHS_C:
                        return modOU + "_HotWater Setpoint EHS_C";              //AO - X - HotWater Setpoint EHS_C              
                    case SIG_BAC_SM_HOTWATER_CURRTEMP:
                        return modOU + "_HotWater Current Temp.";               //AI - X - HotWater Current Temp.             
                    case SIG_BAC_SM_WATERIN_TEMP:
                        return modOU + "_WaterIn Temperature";                  //AI - X - WaterIn Temperature             
                    case SIG_BAC_SM_WATEROUT_TEMP:
                        return modOU + "_WaterOut Temperature";                 //AI - X - WaterOut Temperature              
                    case SIG_BAC_SM_WATEROUT_SETPOINT_HE_S:
                        return modOU + "_WaterOut Setpoint HE_S";               //AI - X - WaterOut Setpoint HE_S             
                    case SIG_BAC_SM_WATEROUT_SETPOINT_HT_S:
                        return modOU + "_WaterOut Setpoint HT_S";               //AI - X - WaterOut Setpoint HT_S              
                    case SIG_BAC_SM_WATEROUT_SETPOINT_EHS_S:
                        return modOU + "_WaterOut Setpoint EHS_S";              //AI - X - WaterOut Setpoint EHS_S            
                    case SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_S:
                        return modOU + "_WaterOut Setpoint CHILL_S";            //AI - X - WaterOut Setpoint CHILL_S             
                    case SIG_BAC_SM_WATEROUT_SETPOINT_HE_C:
                        return modOU + "_WaterOut Setpoint HE_C";               //AO - X - WaterOut Setpoint HE_C                
                    case SIG_BAC_SM_WATEROUT_SETPOINT_HT_C:
                        return modOU + "_WaterOut Setpoint HT_C";               //AO - X - WaterOut Setpoint HT_C                
                    case SIG_BAC_SM_WATEROUT_SETPOINT_EHS_C:
                        return modOU + "_WaterOut Setpoint EHS_C";              //AO - X - WaterOut Setpoint EHS_C             
                    case SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_C:
                        return modOU + "_WaterOut Setpoint CHILL_C";            //AO - X - WaterOut Setpoint CHILL_C             
                    case SIG_BAC_SM_WATEROUT_AVERAGE_TEMP:
                        return modOU + "_Water Out Average Temp.";              //AI - X - Water Out Average Temp.            
                    case SIG_BAC_SM_VENT_ONOFF_S:
                        return modOU + "_Vent. On/Off_S";                       //BI - X - Vent. On/Off_S             
                    case SIG_BAC_SM_VENT_ONOFF_C:
                        return modOU + "_Vent. On/Off_C";                       //BO - X - Vent. On/Off_C              
                    case SIG_BAC_SM_VENT_MODE_S:
                        return modOU + "_Vent. Mode_S";                         //MI - X - Vent. Mode_S              
                    case SIG_BAC_SM_VENT_MODE_C:
                        return modOU + "_Vent. Mode_C";                         //MO - X - Vent. Mode_C                
                    case SIG_BAC_SM_VENT_FANSPEED_S:
                        return modOU + "_Vent. FanSpeed_S";                     //MI - X - Vent. FanSpeed_S              
                    case SIG_BAC_SM_VENT_FANSPEED_C:
                        return modOU + "_Vent. FanSpeed_C";                     //MO - X - Vent. FanSpeed_C                
                }
            }
            else if (outdoorIndex != -1)
            {
                // OU objects have a single name, for signal 0. Example: OU 4 gives
                // "O04_Communication Error OU".
                string modOU = "O" + outdoorIndex.ToString("00");
                switch (signalSpecIndex)
                {
                    case 0:
                        return modOU + "_Communication Error OU";             //BI - X - Communication_Error_OU      
                }

            }
            else
            {
                // here we have broadcast values, no OU and no IU
                switch (signalSpecIndex)
                {
                    // Broadcast names carry no unit or OU prefix.
                    case SIG_BAC_SM_GLOBAL_ONOFF:
                        return "On/Off (all units)";
                    case SIG_BAC_SM_GLOBAL_MODE:
                        return "Mode (all units)";
                    case SIG_BAC_SM_GLOBAL_FANSPEED:
                        return "FanSpeed (all units)";
                    case SIG_BAC_SM_GLOBAL_VANEPOS:
                        return "Vane position swing (all units)";
                    case SIG_BAC_SM_GLOBAL_SETPOINT:
                        return "Temperature Setpoint (all units)";
                    case SIG_BAC_SM_GLOBAL_VENT:
                        return "Vent. On/Off (all units)";
                    case SIG_BAC_SM_GLOBAL_HOTWATER:
                        return "Hot Water On/Off (all units)";
                    case SIG_BAC_SM_GLOBAL_OU_ADDR_ERR:
                        return "OU Addressing Error";
                }

            }
            // Any combination not listed above yields an empty name.
            return "";
        }

        /// <summary>
        /// Counts, branch for branch, the BACnet objects CreateSignalsWithParams makes for a unit
        /// type, so any signal added there must be counted here too. Example: an IU totals 24, an
        /// HT 18 and an ERV 13.
        /// </summary>
        private int GetSignalsToAdd(SMUnit unit)
        {
            int toAdd = 0;

            // calc BacNet signals added
            if (unit.type != SMUnitType.ERV)
            {
                toAdd++; // SIG_BAC_SM_ONOFF_S
                toAdd++; // SIG_BAC_SM_ONOFF_C
                // HT has no mode objects in CreateSignalsWithParams, so its mode pair is not
                // counted.
                if (unit.type != SMUnitType.HT)
                {
                    toAdd++; // mode _S
                    toAdd++; // mode _C
                }
            }

            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU ||
                (unit.type == SMUnitType.EHS && unit.tempSensor == SMTempSensor.ENABLED))
            {
                toAdd++; // SIG_BAC_SM_SETPOINT_S
                toAdd++; // SIG_BAC_SM_SETPOINT_C
            }

            if (unit.type == SMUnitType.IU)
            {
                toAdd++; // SIG_BAC_SM_FANSPEED_S
                toAdd++; // SIG_BAC_SM_FANSPEED_C
                toAdd++; // SIG_BAC_SM_AIRDIRECTIONUD_S
                toAdd++; // SIG_BAC_SM_AIRDIRECTIONUD_C
            }

            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU ||
                (unit.type == SMUnitType.EHS && unit.tempSensor == SMTempSensor.ENABLED))
            {
                toAdd++; // SIG_BAC_SM_ROOMTEMP
            }

            if (unit.type == SMUnitType.IU)
            {
                toAdd++; // SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_S
                toAdd++; // SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C
            }
            else if (unit.type == SMUnitType.AHU)
            {
                toAdd++; // SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S
                toAdd++; // SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C
            }

            if (unit.type == SMUnitType.IU)
            {
                toAdd++; // SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_S
                toAdd++; // SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_C
            }
            else if (unit.type == SMUnitType.AHU)
            {
                toAdd++; // SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_S
                toAdd++; // SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C
            }

            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
            {
                toAdd++; // SIG_BAC_SM_DISCH_SETPOINT_CURRTEMP
            }

            toAdd++; // SIG_BAC_SM_UNITERRORCODE

            if (unit.type == SMUnitType.CHILLER)
            {
                toAdd++; // SIG_BAC_SM_ERROR_SLAVE_CHILLER
                toAdd++; // SIG_BAC_SM_SLAVE_CHILLER_INERROR
            }

            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU ||
               unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                toAdd++; // SIG_BAC_SM_FILTERSIGN
            }

            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.ERV ||
               unit.type == SMUnitType.ERV_PLUS)
            {
                toAdd++; // SIG_BAC_SM_FILTERRESET
            }

            toAdd++; // SIG_BAC_SM_COMMSTATUS
            toAdd++; // SIG_BAC_SM_RCRESTRICTION_S
            toAdd++; // SIG_BAC_SM_RCRESTRICTION_C

            if (unit.type == SMUnitType.IU)
            {
                toAdd++; // SIG_BAC_SM_BUZZERSOUND
            }

            toAdd++; // SIG_BAC_SM_UNIT_TYPE

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT
                || unit.type == SMUnitType.EHS)
            {
                toAdd++; // SIG_BAC_SM_HOTWATER_ONOFF_S
                toAdd++; // SIG_BAC_SM_HOTWATER_ONOFF_C
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT)
            {
                toAdd++; // SIG_BAC_SM_HOTWATER_MODE_HEHT_S
            }
            else if (unit.type == SMUnitType.EHS)
            {
                toAdd++; // SIG_BAC_SM_HOTWATER_MODE_EHS_S
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT)
            {
                toAdd++; // SIG_BAC_SM_HOTWATER_MODE_HEHT_C
            }
            else if (unit.type == SMUnitType.EHS)
            {
                toAdd++; // SIG_BAC_SM_HOTWATER_MODE_EHT_C
            }

            if (unit.type == SMUnitType.HE)
            {
                toAdd++; // SIG_BAC_SM_HOTWATER_SETPOINT_HE_S
            }
            else if (unit.type == SMUnitType.HT)
            {
                toAdd++; // SIG_BAC_SM_HOTWATER_SETPOINT_HT_S
            }
            else if (unit.type == SMUnitType.EHS)
            {
                toAdd++; // SIG_BAC_SM_HOTWATER_SETPOINT_EHS_S
            }

            if (unit.type == SMUnitType.HE)
            {
                toAdd++; // SIG_BAC_SM_HOTWATER_SETPOINT_HE_C
            }
            else if (unit.type == SMUnitType.HT)
            {
                toAdd++; // SIG_BAC_SM_HOTWATER_SETPOINT_HT_C
            }
            else if (unit.type == SMUnitType.EHS)
            {
                toAdd++; // SIG_BAC_SM_HOTWATER_SETPOINT_EHS_C
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                toAdd++; // SIG_BAC_SM_HOTWATER_CURRTEMP
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                toAdd++; // SIG_BAC_SM_WATERIN_TEMP
            }

            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                toAdd++; // SIG_BAC_SM_WATEROUT_TEMP
            }

            if (unit.type == SMUnitType.HE)
            {
                toAdd++; // SIG_BAC_SM_WATEROUT_SETPOINT_HE_S
            }
            else if (unit.type == SMUnitType.HT)
            {
                toAdd++; // SIG_BAC_SM_WATEROUT_SETPOINT_HT_S
            }
            else if (unit.type == SMUnitType.EHS)
            {
                toAdd++; // SIG_BAC_SM_WATEROUT_SETPOINT_EHS_S
            }
            else if (unit.type == SMUnitType.CHILLER)
            {
                toAdd++; // SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_S
            }

            if (unit.type == SMUnitType.HE)
            {
                toAdd++; // SIG_BAC_SM_WATEROUT_SETPOINT_HE_C
            }
            else if (unit.type == SMUnitType.HT)
            {
                toAdd++; // SIG_BAC_SM_WATEROUT_SETPOINT_HT_C
            }
            else if (unit.type == SMUnitType.EHS)
            {
                toAdd++; // SIG_BAC_SM_WATEROUT_SETPOINT_EHS_C
            }
            else if (unit.type == SMUnitType.CHILLER)
            {
                toAdd++; // SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_C
                toAdd++; // SIG_BAC_SM_WATEROUT_AVERAGE_TEMP
            }

            if (unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                toAdd++; // SIG_BAC_SM_VENT_ONOFF_S
                toAdd++; // SIG_BAC_SM_VENT_ONOFF_C
                toAdd++; // SIG_BAC_SM_VENT_MODE_S
                toAdd++; // SIG_BAC_SM_VENT_MODE_C
                toAdd++; // SIG_BAC_SM_VENT_FANSPEED_S
                toAdd++; // SIG_BAC_SM_VENT_FANSPEED_C
            }

            return toAdd;
        }

        private int CalculteIdToInsert(int selectedUnit)
        {
            // Looks at every SM object whose unitID is lower than the selected unit. Broadcast and
            // OU objects have unitID -1, so they always qualify, and a unit's block always lands
            // after them.
            var calculatedId = mExternal._smObjects.Where(x => x.unitID < selectedUnit);
            if (calculatedId.Count() == 0)
            {
                // there are no (enabled) units with indexes smaller than selected one, so add them at position 0
                return 0;
            }
            else
            {
                // there are (enabled) units with indexes smaller than selected one, so add after the max id unit's signals
                int connFIdx = calculatedId.OrderByDescending(x => x.configID).First().configID;
                // Example: if the highest qualifying configID is 40, the new block starts at 41.
                return connFIdx + 1;
            }
        }

        /// <summary>
        /// Update OU signals after change a signal unit
        /// - Case OU changed, old OU must be deleted or reordered if it has no more units and new OU added
        /// </summary>
        /// <param name="oldOUIndex"></param>
        /// <param name="newOUIndex"></param>
        /// <param name="currentUnit"></param>
        private void UpdateOUSignals(int oldOUIndex, int newOUIndex, int currentUnit)
        {
            // Decides, from the other enabled units, whether the old outdoor unit loses its last
            // unit and whether the new one gains its first. Example: moving the only unit of OU 2
            // to an unused OU 3 deletes OU 2's signal and creates one for OU 3. With an unchanged
            // OU that no other unit uses, its signal is deleted and recreated.
            bool newOUAdd = true;   // check if a new OU signal must be added
            bool oldOUDelete = true; // check if the old OU must be deleted
            if (!mExternal._unitList[currentUnit].enabled)  // we are deleting a unit
            {
                // A disabled unit never adds an OU signal.
                newOUAdd = false;
            }

            foreach (var unit in mExternal._unitList)
            {
                // The current unit is skipped by comparing idx with currentUnit, a list index, so
                // the two must be equal for the skip to work.
                if (unit.idx != currentUnit && unit.enabled)
                {
                    if (unit.outdoorUnit == oldOUIndex)
                    {
                        oldOUDelete = false;
                    }
                    if (unit.outdoorUnit == newOUIndex)
                    {
                        newOUAdd = false;
                    }
                }
            }


            if (oldOUDelete)
            {
                // OU signals are the SM objects with no unit and this OU number.
                List<SMObject> toDeleteSignals = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid == oldOUIndex).ToList().OrderByDescending(x => x.configID).ToList(); // descending order at signal config
                foreach (SMObject sig in toDeleteSignals)
                {
                    DeleteObject(sig.configID);
                }
            }

            if (newOUAdd)
            {
                //calculate Default Position (the position to insert it)
                List<SMObject> tempSMObj = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid != -1 && x.OUid < newOUIndex).ToList();

                // The new OU signal goes right after the last OU signal with a lower OU number,
                // which keeps OU signals sorted by OU. If there is none, it goes to configID 8,
                // right after the eight broadcast pairs.
                if (tempSMObj.Count > 0)
                {
                    SMObject smFirstOU = tempSMObj.OrderByDescending(x => x.configID).First();
                    CreateOUSignals(newOUIndex, smFirstOU.configID + 1);
                }
                else
                {
                    CreateOUSignals(newOUIndex, 8); // start at position 8 (after the 8 broadcast signals)
                }
            }
        }

        /// <summary>
        /// Create the signals of a new OU at the given position and update
        /// </summary>
        private int CreateOUSignals(int ouIndex, int configIDOffset)
        {
            //calc signals to add
            int toAdd = 1;

            // new files array
            mInternal.IncrementIdxConfig(configIDOffset - 1, toAdd);
            // Uses the same gap, create and sort sequence for a single pair, and returns the
            // configID that follows the new object.
            mExternal.IncrementIdxConfig(configIDOffset - 1, toAdd);

            CreateThisOUSignals(ouIndex, configIDOffset);

            // reorder final list
            mInternal._bacObjects = mInternal._bacObjects.OrderBy(x => x.configID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();

            return configIDOffset + toAdd;
        }

        /// <summary>
        /// Creates one communication-error pair for each distinct outdoor unit used by an enabled
        /// unit. Each pair goes after the existing OU signals with a lower OU number, or to
        /// configID 8 if there are none, so the result is sorted by OU even though the OU numbers
        /// are taken in first-seen order.
        /// </summary>
        private void InitializeOUSignals()
        {
            List<int> ouIndexes = mExternal._unitList.Where(x => x.enabled == true).Select(x => x.outdoorUnit).Distinct().ToList();
            for (int item = 0; item < ouIndexes.Count; item++)
            {
                List<SMObject> tempSMObj = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid != -1 && x.OUid < ouIndexes[item]).ToList();  // already created ou signals < ouIndexes[item]

                if (tempSMObj.Count > 0)
                {
                    SMObject smFirstOU = tempSMObj.OrderByDescending(x => x.configID).First();
                    CreateOUSignals(ouIndexes[item], smFirstOU.configID + 1);
                }
                else
                {
                    CreateOUSignals(ouIndexes[item], 8); // start at position 8 (after the 8 broadcast signals)
                }
            }

        }

        /// <summary>
        /// Creates the BACnet and SM objects for one OU's communication error, both at configID (or
        /// at the end of their own list for -1). The BACnet object is a BI whose instance is the OU
        /// index and whose name is "O" plus the two-digit OU number; the SM object has unit -1 and
        /// takes the OU index as its last argument.
        /// </summary>
        private void CreateThisOUSignals(int ouIndex, int configID = -1)
        {
            int configAuxiliar;
            if (configID == -1)   //at the end of the list
            {
                configAuxiliar = mInternal._bacObjects.Count;
            }
            else //at the selected position in the list
            {
                configAuxiliar = configID;
            }
            // create internal objects
            mInternal.CreateBacNetObject("O" + ouIndex.ToString("00") + "_Communication Error OU",   //BI - X - Communication_Error_OU    
                BACNetType.BI, true, -1, 255, -1, "-",
                configAuxiliar, configAuxiliar, true, true,
                GetBACInstanceFromSMUnit(-1, 0, ouIndex), -1, false, GetAllowedValues(false, true, 0), -1, false);

            configAuxiliar++;

            if (configID == -1)   //at the end of the list
            {
                configAuxiliar = mExternal._smObjects.Count;
            }
            else //at the selected position in the list
            {
                configAuxiliar = configID;
            }
            // create external objects (SM protocol)
            mExternal.CreateSMObject(configAuxiliar, configAuxiliar, -1, true, true, true, 0, 0, ouIndex);    //BI(ext) - BI(int)
            configAuxiliar++;
        }

        /// <summary>
        /// BACnet visible columns are added with offset 0 and SM ones with offset columnsCount,
        /// matching the cell layout of the rows.
        /// </summary>
        public override List<int> GetListVisibleCols()
        {
            List<int> visibleCols = new List<int>();
            int accumCols = 0;
            mInternal.GetVisibleColumns(visibleCols, accumCols);
            accumCols += mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleCols, accumCols);
            return visibleCols;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            //------------------------------------
            // Add conversion column (button form)
            //------------------------------------

            List<DataGridViewColumn> columns = new List<DataGridViewColumn>();
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            // Returns no extra column while ConversionsEnabled is false, which it is for this
            // class; otherwise it returns one hidden text-button column with a plain text-box cell
            // template.
            if (!ConversionsEnabled()) return columns;
            DataGridViewTextButtonColumn conversionColumn = new DataGridViewTextButtonColumn();
            conversionColumn.Name = Resources.column_conversions;
            conversionColumn.ReadOnly = false;
            conversionColumn.Width = 80;
            conversionColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            conversionColumn.Visible = false;
            conversionColumn.CellTemplate = cell;
            conversionColumn.ToolTipText = Resources.column_conversionTooltip;
            columns.Add(conversionColumn);
            return columns;
        }

        /// <summary>
        /// Internal columns ask the BACnet side, and columns in the SM range ask the SM side with
        /// the absolute column index; any column beyond both ranges allows multi-change.
        /// </summary>
        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            //ID columns cannot allow multi change
            bool allowed = true;
            // internal
            if (columnIndex < mInternal.columnsCount)
            {
                allowed = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)   // external
            {
                allowed = mExternal.CheckColumnMultiselect(columnIndex);
            }
            return allowed;
        }

        public override bool IsEnabledObject(int objectID)
        {
            // An object counts as enabled when its SM device is enabled; the BACnet active flag is
            // not considered.
            if (mExternal.IsEnabledDevice(mExternal._smObjects[objectID]))
            {
                return true;
            }
            return false;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            //check internal
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                // Only the BACnet side validates values here; SM columns always pass.
                return false;
            }

            return true;
        }

        public override bool IsFixedRows()
        {
            // This project type reports fixed rows, no import and no conversions.
            return true;
        }

        public override bool ImportAvailable()
        {
            return false;
        }

        public override bool ConversionsEnabled()
        {
            return false;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override bool ChangedIPDetected(string ip)
        {
            // The new IP is passed to the BBMD settings, and the change is always accepted.
            mInternal.UpdateBBMDIP(ip);
            return true;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                Version appVer = new Version(connectedDevice.appVersion);
                // devices with application version up to 1.0.1.0 are not compatible
                if (appVer <= new Version("1.0.1.0")) return false;
                else return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message);
                return true;
            }
        }

        public override string GetExternalDiagnosticTooltip(int objIndex)
        {

            // The SM tooltip comes from JalvirixSM, looked up by signal index, OU and unit.
            SMObject sm = mExternal._smObjects[objIndex];

            return JalvirixSM.GetSignalAllowedValues(sm.signalIndex, sm.OUid, sm.unitID);
        }

        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            // The BACnet tooltip combines the BACnet object's general flag with the SM object's OU
            // and signalSpecIndex.
            SMObject sm = mExternal._smObjects[objIndex];
            BACNetSrvObject bac = mInternal._bacObjects[objIndex];
            return GetAllowedValues(bac.isGeneral, sm.OUid != -1, sm.signalSpecIndex);
        }

        /// <summary>
        /// Return a formated string with the allowed values for a SM signal, needed for register tooltips
        /// </summary>
        /// <param name="isGeneral"></param>
        /// <param name="isOU"></param>
        /// <param name="signalSpecIndex"></param>
        /// <returns></returns>
        private string GetAllowedValues(bool isGeneral, bool isOU, int signalSpecIndex)
        {
            // The general flag takes precedence over the OU flag. All OU signals share one text,
            // and an index with no case returns an empty string.
            if (isGeneral)
            {
                switch (signalSpecIndex)
                {
                    case SIG_BAC_SM_GLOBAL_ONOFF:
                        return "0-Off,1-On";
                    case SIG_BAC_SM_GLOBAL_MODE:
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto,6-Cool Storage,7-Hot Water";
                    case SIG_BAC_SM_GLOBAL_FANSPEED:
                        return "1-Low,2-Mid,3-High,4-Auto";
                    case SIG_BAC_SM_GLOBAL_VANEPOS:
                        return "0-Swing Off, 1-Swing On";
                    case SIG_BAC_SM_GLOBAL_SETPOINT:
                        return "Cool:18..30 ºC; Heat:16..30 ºC";
                    case SIG_BAC_SM_GLOBAL_VENT:
                        return "0-Off, 1-On";
                    case SIG_BAC_SM_GLOBAL_HOTWATER:
                        return "0-Off, 1-On";
                    case SIG_BAC_SM_GLOBAL_OU_ADDR_ERR:
                        return "0-OU Addressing OK; 1-Manual Addr in OU required";
                }
            }
            else if (isOU)
            {
                return "0-No error,1-Error";
            }
            else
            {
                switch (signalSpecIndex)
                {
                    case SIG_BAC_SM_ONOFF_S:
                        return "0-Off,1-On";
                    case SIG_BAC_SM_ONOFF_C:
                        return "0-Off,1-On";
                    case SIG_BAC_SM_MODE_IUAHU_S:
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";
                    case SIG_BAC_SM_MODE_HE_S:
                        return "1-Heat,4-Dry";
                    case SIG_BAC_SM_MODE_EHSERVPLUS_S:
                        return "1-Heat,2-Cool,5-Auto";
                    case SIG_BAC_SM_MODE_CHL_S:
                        return "1-Heat,4-Dry,6-Cool Storage,7-Heat Storage";
                    case SIG_BAC_SM_MODE_IUAHU_C:
                        return "1-Heat,2-Cool,3-Fan,4-Dry,5-Auto";
                    case SIG_BAC_SM_MODE_HE_C:
                        return "1-Heat,4-Dry";
                    case SIG_BAC_SM_MODE_EHSERVPLUS_C:
                        return "1-Heat,2-Cool,5-Auto";
                    case SIG_BAC_SM_MODE_CHL_C:
                        return "1-Heat,4-Dry,6-Cool Storage,7-Heat Storage";
                    case SIG_BAC_SM_SETPOINT_S:
                        return "Cool: 18..30 ºC; Heat: 16..30 ºC";
                    case SIG_BAC_SM_SETPOINT_C:
                        return "Cool: 18..30 ºC; Heat: 16..30 ºC";
                    case SIG_BAC_SM_FANSPEED_S:
                        return "1-Low,2-Mid,3-High,4-Auto";
                    case SIG_BAC_SM_FANSPEED_C:
                        return "1-Low,2-Mid,3-High,4-Auto";
                    case SIG_BAC_SM_AIRDIRECTIONUD_S:
                        return "0-Swing Off, 1-Swing On";
                    case SIG_BAC_SM_AIRDIRECTIONUD_C:
                        return "0-Swing Off, 1-Swing On";
                    case SIG_BAC_SM_ROOMTEMP:
                        return " -41..100 ºC";
                    case SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_S:
                        return "8..18 ºC";
                    case SIG_BAC_SM_DISCH_SETPOINT_COOL_IU_C:
                        return "8..18 ºC";
                    case SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_S:
                        return "8..25 ºC";
                    case SIG_BAC_SM_DISCH_SETPOINT_COOL_AHU_C:
                        return "8..25 ºC";
                    case SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_S:
                        return "30..43 ºC";
                    case SIG_BAC_SM_DISCH_SETPOINT_HEAT_IU_C:
                        return "30..43 ºC";
                    case SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_S:
                        return "18..43 ºC";
                    case SIG_BAC_SM_DISCH_SETPOINT_HEAT_AHU_C:
                        return "18..43 ºC";
                    case SIG_BAC_SM_DISCH_SETPOINT_CURRTEMP:
                        return "ºC";
                    case SIG_BAC_SM_UNITERRORCODE:
                        return "0-No Error,X-Error (100..999)";
                    case SIG_BAC_SM_ERROR_SLAVE_CHILLER:
                        return "0-No error,X-Error (100..999)";
                    case SIG_BAC_SM_SLAVE_CHILLER_INERROR:
                        return "bX: 1-Error in Unit X (b15..b0)";
                    case SIG_BAC_SM_FILTERSIGN:
                        return "0-Normal, 1-Alarm";
                    case SIG_BAC_SM_FILTERRESET:
                        return "0-No reset,1-Reset";
                    case SIG_BAC_SM_COMMSTATUS:
                        return "b0-Exist,b1-Ready,b2-Data updated,b3-Type OK";
                    case SIG_BAC_SM_RCRESTRICTION_S:
                        return "0-No restriction,1-Restriction";
                    case SIG_BAC_SM_RCRESTRICTION_C:
                        return "0-No restriction,1-Restriction";
                    case SIG_BAC_SM_BUZZERSOUND:
                        return "0-Buzzer On,1-Buzzer Off";
                    case SIG_BAC_SM_UNIT_TYPE:
                        return "1:Not Defined,2-IU,3-HE,4-HT,5-AHU,6-ERV,7-ERV+,8-EHS,9-CHILLER";
                    case SIG_BAC_SM_HOTWATER_ONOFF_S:
                        return "0-Off,1-On";
                    case SIG_BAC_SM_HOTWATER_ONOFF_C:
                        return "0-Off,1-On";
                    case SIG_BAC_SM_HOTWATER_MODE_HEHT_S:
                        return "1-Eco;2-Standb.;3-Power";
                    case SIG_BAC_SM_HOTWATER_MODE_EHS_S:
                        return "1-Eco;2-Standb.;3-Power;4-Force";
                    case SIG_BAC_SM_HOTWATER_MODE_HEHT_C:
                        return "1-Eco;2-Standb.;3-Power";
                    case SIG_BAC_SM_HOTWATER_MODE_EHT_C:
                        return "1-Eco;2-Standb.;3-Power;4-Force";
                    case SIG_BAC_SM_HOTWATER_SETPOINT_HE_S:
                        return "30..75 ºC";
                    case SIG_BAC_SM_HOTWATER_SETPOINT_HT_S:
                        return "35..75 ºC";
                    case SIG_BAC_SM_HOTWATER_SETPOINT_EHS_S:
                        return "30..70 ºC";
                    case SIG_BAC_SM_HOTWATER_SETPOINT_HE_C:
                        return "30..75 ºC";
                    case SIG_BAC_SM_HOTWATER_SETPOINT_HT_C:
                        return "35..75 ºC";
                    case SIG_BAC_SM_HOTWATER_SETPOINT_EHS_C:
                        return "30..70 ºC";
                    case SIG_BAC_SM_HOTWATER_CURRTEMP:
                        return "ºC";
                    case SIG_BAC_SM_WATERIN_TEMP:
                        return "ºC";
                    case SIG_BAC_SM_WATEROUT_TEMP:
                        return "ºC";
                    case SIG_BAC_SM_WATEROUT_SETPOINT_HE_S:
                        return "Cool (5..25 ºC) Heat(15..50 ºC)";
                    case SIG_BAC_SM_WATEROUT_SETPOINT_HT_S:
                        return "25..80 ºC";
                    case SIG_BAC_SM_WATEROUT_SETPOINT_EHS_S:
                        return "Cool(5..25 ºC) Heat(15..55ºC) ";
                    case SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_S:
                        return "CHILLER-Cool/Cool Storage (-10..25ºC) CHILLER-Heat/Hot Water (25..55ºC)";
                    case SIG_BAC_SM_WATEROUT_SETPOINT_HE_C:
                        return "Cool (5..25 ºC) Heat(15..50 ºC)";
                    case SIG_BAC_SM_WATEROUT_SETPOINT_HT_C:
                        return "25..80 ºC";
                    case SIG_BAC_SM_WATEROUT_SETPOINT_EHS_C:
                        return "Cool(5..25 ºC) Heat(15..55ºC)";
                    case SIG_BAC_SM_WATEROUT_SETPOINT_CHILL_C:
                        return "CHILLER-Cool/Cool Storage (-10..25ºC) CHILLER-Heat/Hot Water (25..55ºC)";
                    case SIG_BAC_SM_WATEROUT_AVERAGE_TEMP:
                        return "ºC";
                    case SIG_BAC_SM_VENT_ONOFF_S:
                        return "0-Off,1-On";
                    case SIG_BAC_SM_VENT_ONOFF_C:
                        return "0-Off,1-On";
                    case SIG_BAC_SM_VENT_MODE_S:
                        return "1-Bypass,2-HeatEx,3-Sleep,4-Auto";
                    case SIG_BAC_SM_VENT_MODE_C:
                        return "1-Bypass,2-HeatEx,3-Sleep,4-Auto";
                    case SIG_BAC_SM_VENT_FANSPEED_S:
                        return "1-Low,2-High,3-Turbo";
                    case SIG_BAC_SM_VENT_FANSPEED_C:
                        return "1-Low,2-High,3-Turbo";
                }
            }
            return "";
        }

        public override bool NeedRecreateSignals(Version projVersion)
        {
            //check if the saved projectVersion is 0.0.0.0 or older than the current version of the application, then signals must be recreated
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion)) return true;            
            return false;
        }

        /// <summary>
        /// Rebuilds every signal for a project from an older version. It resets the default
        /// conversions and state texts, snapshots the current pairs, rebuilds unit and OU signals
        /// from the unit list, recreates the broadcast block, then copies user settings back onto
        /// matching new objects. InitializeUnits and InitializeBroadcastSignals raise grid-refresh
        /// and save events along the way.
        /// </summary>
        public override void RecreateSignals(Version projVersion)
        {
            // first initialize conversions and state texts
            InitializeConversions();
            InitializeStateTexts();

            List<BACNetSrvObject> _userBACObjects = mInternal._bacObjects.ToList();
            List<SMObject> _userSMObjects = mExternal._smObjects.ToList();

            // clear objects at SM
            InitializeUnits(mExternal._unitList, new EventArgs());

            // clear objects at BACnet
            InitializeBroadcastSignals();
            
            // Restoring must come last, after both rebuilds have placed every new object.
            RestoreUserConfig(_userBACObjects, _userSMObjects);
        }


        /// <summary>
        /// When generating a new signal list, update the new list with correct settings (name, nc, relinquish, COV, is Event, events enabled, ...)
        /// </summary>
        /// <param name="_userBACObjects"></param>
        /// <param name="_userSMObjects"></param>
        private void RestoreUserConfig(List<BACNetSrvObject> _userBACObjects, List<SMObject> _userSMObjects)
        {
            // For each old pair, finds the new SM object with the same unitID, OUid,
            // signalSpecIndex and signalIndex, and copies the user-editable BACnet settings onto
            // the BACnet object at that index; old pairs without a match are dropped. The two
            // snapshot lists must be index-aligned pairs, as _bacObjects and _smObjects were when
            // captured. Identity fields such as configID and the instance come from the new
            // object.
            for (int i = 0; i < _userBACObjects.Count; i++)
            {
                int idx = mExternal._smObjects.FindIndex(x => (x.unitID == _userSMObjects[i].unitID &&
                                                                x.OUid == _userSMObjects[i].OUid &&
                                                                x.signalSpecIndex == _userSMObjects[i].signalSpecIndex &&
                                                                x.signalIndex == _userSMObjects[i].signalIndex));
                if (idx != -1)
                {
                    BACNetSrvObject tempBACObj = mInternal._bacObjects[idx];
                    //nc values

                    tempBACObj.active = _userBACObjects[i].active;
                    tempBACObj.name = _userBACObjects[i].name;
                    tempBACObj.nc = _userBACObjects[i].nc;
                    tempBACObj.relinquishDefault = _userBACObjects[i].relinquishDefault;
                    tempBACObj.cov = _userBACObjects[i].cov;
                    tempBACObj.isEvent = _userBACObjects[i].isEvent;
                    tempBACObj.timeDelay = _userBACObjects[i].timeDelay;
                    tempBACObj.eventEnable = _userBACObjects[i].eventEnable;
                    tempBACObj.highLimit = _userBACObjects[i].highLimit;
                    tempBACObj.lowLimit = _userBACObjects[i].lowLimit;
                    tempBACObj.deadBand = _userBACObjects[i].deadBand;
                    tempBACObj.highLimitEnabled = _userBACObjects[i].highLimitEnabled;
                    tempBACObj.lowLimitEnabled = _userBACObjects[i].lowLimitEnabled;
                    tempBACObj.alarmValueActive = _userBACObjects[i].alarmValueActive;

                    tempBACObj.alarmValuesId = _userBACObjects[i].alarmValuesId;
                    tempBACObj.faultValuesId = _userBACObjects[i].faultValuesId;
                    // ToList gives the new object its own alarm and fault value lists instead of
                    // sharing the old ones.
                    tempBACObj.alarmValues = _userBACObjects[i].alarmValues.ToList();
                    tempBACObj.faultValues = _userBACObjects[i].faultValues.ToList();

                    tempBACObj.feedbackValue = _userBACObjects[i].feedbackValue;

                    mInternal._bacObjects[idx] = tempBACObj;
                }
            }
        }

        private void InitializeConversions()
        {
            // Clearing first discards any user-defined operations, filters and remappings.
            mOperations.Clear();
            mFilters.Clear();

            mOperations.Add(JalvirixConversion.CreateConversion((int)DefaultConversionOperations.LUT_REMAP_0_1, ConversionType.LUT_REMAP, 0, 0, 0, 0));  //remap 0 = labeled as Off
            mOperations.Add(JalvirixConversion.CreateConversion((int)DefaultConversionOperations.LUT_REMAP_1_0, ConversionType.LUT_REMAP, 1, 0, 0, 0));  //remap 1 = labeled as On

            mRemappings.Clear();

            // SM COMMANDS
            mRemappings.Add(JalvirixConversion.CreateRemapping((int) DefaultConversionRemap.SM_MODE_OEM_00, 7, 0, 0, new float[] { 0, 1, 2, 3, 4, 5, 6 }, new float[] { 1, 4, 3, 2, 0, 5, 6 })); // MODES OEM FIRMWARE
            // The mode remapping is added before fan speed, so their positions in mRemappings are
            // 0 and 1.
            mRemappings.Add(JalvirixConversion.CreateRemapping((int)DefaultConversionRemap.SM_FANSPEED_OEM_01, 4, 0, 0, new float[] { 0, 1, 2, 3}, new float[] { 1, 2, 3, 0}));   // FANSPEEDS OEM FIRMWARE
        }

        /// <summary>
        /// Initialize state texts to company convention
        /// </summary>
        private void InitializeStateTexts()
        {
            // Both lists are rebuilt in a fixed order, and the stateIndex values passed by the
            // signal-creation methods line up with these positions, for example multistate 7 for
            // communication status and binary 7 for the buzzer. Inserting an entry in the middle
            // would shift them.
            mInternal._multiStateValues.Clear();
            mInternal._binaryStateValues.Clear();

            // multiStateArray
            // 0
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText((int) DefaultStateBlocks.SM_MS_OEM_00, 7, new string[] { "Heat", "Dry", "Fan", "Cool", "Auto", "Cool Storage", "Hot Water" }, ""));
            // 1
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText((int)DefaultStateBlocks.SM_MS_OEM_01, 4, new string[] { "Low", "Mid", "High", "Auto" }, ""));
            // 2
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText((int)DefaultStateBlocks.SM_MS_OEM_02, 9, new string[] { "Not Defined", "IU", "HE", "HT", "AHU", "ERV", "ERV+", "EHS", "CHILLER" }, "")); 
            // 3
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText((int)DefaultStateBlocks.SM_MS_OEM_03, 3, new string[] { "Eco", "Standby", "Power" }, ""));
            // 4
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText((int)DefaultStateBlocks.SM_MS_OEM_04, 4, new string[] { "Eco", "Standby", "Power", "Force" }, ""));
            // 5
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText((int)DefaultStateBlocks.SM_MS_OEM_05, 4, new string[] { "Bypass", "HeatEx", "Sleep", "Auto" }, ""));
            // 6
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText((int)DefaultStateBlocks.SM_MS_OEM_06, 3, new string[] { "Low", "High", "Turbo" }, ""));
            // 7
            mInternal._multiStateValues.Add(JalvirixBACnet.CreateMxStateText((int) DefaultStateBlocks.SM_MS_OEM_07, 16, new string[] { 
                "/-/-/-/-", "/-/-/-/EXST", "/-/-/RDY/-", "/-/-/RDY/EXST", "/-/DTUP/-/-", "/-/DTUP/-/EXST", "/-/DTUP/RDY/-", "/-/DTUP/RDY/EXST",
                "/TPOK/-/-/-", "/TPOK/-/-/EXST", "/TPOK/-/RDY/-", "/TPOK/-/RDY/EXST", "/TPOK/DTUP/-/-", "/TPOK/DTUP/-/EXST", "/TPOK/DTUP/RDY/-", "/TPOK/DTUP/RDY/EXST",
            }, ""));

            // binaryStateArray
            // 0
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText((int)DefaultStateBlocks.SM_BINARYS_OEM_00, "No Error", "Error", "")); //UnitErrorCode
            // 1
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText((int) DefaultStateBlocks.SM_BINARYS_OEM_01, "OU Addressing OK", "Man. Addr in OU required", "")); //OUAddressError
            // 2
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText((int)DefaultStateBlocks.SM_BINARYS_OEM_02, "Off", "On", "")); // In/Out official
            // 3
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText((int)DefaultStateBlocks.SM_BINARYS_OEM_03, "Swing Off", "Swing On", "")); // swing
            // 4
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText((int)DefaultStateBlocks.SM_BINARYS_OEM_04, "Normal", "Alarm", "")); // Filter Sign
            // 5
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText((int)DefaultStateBlocks.SM_BINARYS_OEM_05, "No Reset", "Reset", ""));
            // 6
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText((int)DefaultStateBlocks.SM_BINARYS_OEM_06, "No Restriction", "Restriction", ""));
            // 7
            mInternal._binaryStateValues.Add(JalvirixBACnet.CreateBxStateText((int)DefaultStateBlocks.SM_BINARYS_OEM_07, "Buzzer On", "Buzzer OFF", ""));
        }

        /// <summary>
        /// Method to determine if a specified signal of xmlsignal should be delimited with borders (return false on error or when same IU and OU)
        /// </summary>
        /// <param name="cfgID"></param>
        /// <returns></returns>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                // cfgID equal to the list size, one past the last object, returns false; any other
                // out-of-range index throws, is logged and also returns false.
                if (cfgID == mExternal._smObjects.Count)
                {
                    return false;
                }
                // A group boundary is reported when the unit or the OU differs from the object at
                // lastIndex.
                if (mExternal._smObjects[cfgID].unitID != mExternal._smObjects[lastIndex].unitID || mExternal._smObjects[cfgID].OUid != mExternal._smObjects[lastIndex].OUid)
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

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            // Row checks go to the side that owns the cells.
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }

        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            errorMessage = "";
            // BACnet columns are checked with their absolute index.
            if (colIndex < mInternal.columnsCount)   // internal
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            // Columns past both ranges always pass.
            if (colIndex < mInternal.columnsCount || colIndex >= mInternal.columnsCount + mExternal.columnsCount)
            {
                return true;
            }
            // SM columns are checked with an index relative to the SM block. Example: with 12
            // BACnet columns, column 14 is checked as SM column 2.
            return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
        }

        #endregion
    }
}
