/*
 * Keeps KNX objects (mInternal) and SM objects (mExternal) in two index-aligned lists, so position
 * i in both is one signal pair and one grid row. Unit, outdoor-unit and option edits from the
 * forms delete, insert or rebuild pairs through the UnitSignals helpers. Those helpers shift
 * configIDs, create both halves from one start index and re-sort by configID. PreXBLActions copies
 * enabled pairs into enabled lists, builds conversion and link tables and packs SM IDs, and the
 * viewer methods use those lists to format and parse console lines. Group addresses default to
 * values computed from unit and signal unless defaultGAList holds an override, which is saved as a
 * DefaultGA XML element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using QuameTix.Properties;
using MetroFramework;
using System.Globalization;
using ClosedXML.Excel;
using System.Data;

namespace QuameTix
{
    /// <summary>
    /// Every signal is one KNX object plus one SM object at the same list position. Most methods
    /// read or write both halves with one index, so any change to one list's length or order has to
    /// be made to the other list in the same way.
    /// </summary>
    internal class JalvirixProjectKNXSM : JalvirixProject
    {
        /// <summary>
        /// One user override of a computed group address. The key is the triple IU, OU and signal,
        /// with -1 in IU or OU as GetDefaultGAValue uses it for broadcast and outdoor-unit signals.
        /// UpdateGADefaultCollection keeps at most one entry per triple.
        /// </summary>
        private struct GroupAddressSM
        {
            /// <summary>
            /// Address text as entered. GetKNXAddressInOrder returns it unchanged in place of the
            /// computed default.
            /// </summary>
            public string groupAddress;
            public int IU;
            public int OU;
            /// <summary>
            /// Holds the same SIG_KNX_SM_ constant that CreateKNXSMObject passes to
            /// GetKNXAddressInOrder, before GetDefaultGAValue adds its +1.
            /// </summary>
            public int signalIdx;
        }

        #region SIGNALS_INDEXES
        //SM_KNX_COM_SPECIFIC_INDEXES
        private const int SIG_KNX_SM_OU_COMM_ERROR = 1;
        /// <summary>
        /// Values 2 to 12 name broadcast signals, which CreateBroadcastObjects creates with unit
        /// and outdoor unit both -1. Value 1 above is the single signal created per outdoor unit.
        /// </summary>
        private const int SIG_KNX_SM_OU_ADDRESSING_ERROR = 2;
        private const int SIG_KNX_SM_ALL_ONOFF = 3;
        private const int SIG_KNX_SM_ALL_OPMODE_HVAC = 4;
        private const int SIG_KNX_SM_ALL_OPMODE_1BYTE = 5;
        private const int SIG_KNX_SM_ALL_OPMODE_LEGACY = 6;
        private const int SIG_KNX_SM_ALL_FANSPEED = 7;
        private const int SIG_KNX_SM_ALL_FANSPEED_AUTO = 8;
        private const int SIG_KNX_SM_ALL_VANEPOSITION = 9;
        private const int SIG_KNX_SM_ALL_SETPOINT = 10;
        private const int SIG_KNX_SM_ALL_VENT_ONOFF = 11;
        private const int SIG_KNX_SM_ALL_HOTWATER_ONOFF = 12;
        /// <summary>
        /// Unit signal numbering restarts inside the broadcast range, so 12 here has the same value
        /// as SIG_KNX_SM_ALL_HOTWATER_ONOFF. The name, DPT, allowed-value and address lookups test
        /// the unit and outdoor-unit indexes before they switch on the constant, and that test
        /// keeps the two meanings apart.
        /// </summary>
        private const int SIG_KNX_SM_IU_C_ONOFF = 12;
        private const int SIG_KNX_SM_IU_S_ONOFF = 13;
        /// <summary>
        /// 14 and 15 also serve as plain numbers. GetDefaultGAValue uses them as the broadcast
        /// offset and the first band end, and ParseChangeOfValue uses them with 13 as bit shifts.
        /// Renumbering these constants therefore changes addresses and parsing as well as signal
        /// identity.
        /// </summary>
        private const int SIG_KNX_SM_IU_C_OPMODE_HVAC = 14;
        private const int SIG_KNX_SM_IU_S_OPMODE_HVAC = 15;
        private const int SIG_KNX_SM_IU_C_OPMODE_1BYTE = 16;
        private const int SIG_KNX_SM_IU_S_OPMODE_1BYTE = 17;
        private const int SIG_KNX_SM_IU_C_OPMODE_LEGACY = 18;
        private const int SIG_KNX_SM_IU_S_OPMODE_LEGACY = 19;
        private const int SIG_KNX_SM_IU_C_MODE_COOLHEAT = 20;
        private const int SIG_KNX_SM_IU_S_MODE_COOLHEAT = 21;
        private const int SIG_KNX_SM_IU_C_MODEON_HEAT = 22;
        private const int SIG_KNX_SM_IU_C_MODEON_COOL = 23;
        private const int SIG_KNX_SM_IU_C_MODE_AUTO = 24;
        private const int SIG_KNX_SM_IU_S_MODE_AUTO = 25;
        private const int SIG_KNX_SM_IU_C_MODE_HEAT = 26;
        private const int SIG_KNX_SM_IU_S_MODE_HEAT = 27;
        private const int SIG_KNX_SM_IU_C_MODE_COOL = 28;
        private const int SIG_KNX_SM_IU_S_MODE_COOL = 29;
        /// <summary>
        /// 30 is also the end of the second unit band in GetDefaultGAValue.
        /// </summary>
        private const int SIG_KNX_SM_IU_C_MODE_FAN = 30;
        private const int SIG_KNX_SM_IU_S_MODE_FAN = 31;
        private const int SIG_KNX_SM_IU_C_MODE_DRY = 32;
        private const int SIG_KNX_SM_IU_S_MODE_DRY = 33;
        private const int SIG_KNX_SM_IU_C_MODE_COOLSTORAGE = 34;
        private const int SIG_KNX_SM_IU_S_MODE_COOLSTORAGE = 35;
        private const int SIG_KNX_SM_IU_C_MODE_HEATSTORAGE = 36;
        private const int SIG_KNX_SM_IU_S_MODE_HEATSTORAGE = 37;
        private const int SIG_KNX_SM_IU_C_FANSPEED_ENUM = 38;
        private const int SIG_KNX_SM_IU_S_FANSPEED_ENUM = 39;
        private const int SIG_KNX_SM_IU_C_FANSPEED_SCALE = 40;
        private const int SIG_KNX_SM_IU_S_FANSPEED_SCALE = 41;
        private const int SIG_KNX_SM_IU_C_FANSPEED_LOW = 42;
        private const int SIG_KNX_SM_IU_S_FANSPEED_LOW = 43;
        private const int SIG_KNX_SM_IU_C_FANSPEED_MID = 44;
        /// <summary>
        /// 45 is also the end of the third unit band in GetDefaultGAValue.
        /// </summary>
        private const int SIG_KNX_SM_IU_S_FANSPEED_MID = 45;
        private const int SIG_KNX_SM_IU_C_FANSPEED_HIGH = 46;
        private const int SIG_KNX_SM_IU_S_FANSPEED_HIGH = 47;
        private const int SIG_KNX_SM_IU_C_FANSPEED_MANAUTO = 48;
        private const int SIG_KNX_SM_IU_S_FANSPEED_MANAUTO = 49;
        private const int SIG_KNX_SM_IU_C_VANES_SWING = 50;
        private const int SIG_KNX_SM_IU_S_VANES_SWING = 51;
        private const int SIG_KNX_SM_IU_C_SETPOINT = 52;
        private const int SIG_KNX_SM_IU_S_SETPOINT = 53;
        private const int SIG_KNX_SM_IU_S_AC_TEMP = 54;
        private const int SIG_KNX_SM_IU_C_KNX_TEMP = 55;
        private const int SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_IU = 56;
        private const int SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_IU = 57;
        private const int SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_AHU = 58;
        private const int SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_AHU = 59;
        /// <summary>
        /// 60 is also the start of the last unit band in GetDefaultGAValue. Every unit index from
        /// 60 upward uses middle group 5.
        /// </summary>
        private const int SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_IU = 60;
        private const int SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_IU = 61;
        private const int SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_AHU = 62;
        private const int SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_AHU = 63;
        private const int SIG_KNX_SM_IU_S_DISCH_CURRTEMP = 64;
        private const int SIG_KNX_SM_IU_S_ERROR_CODE = 65;
        private const int SIG_KNX_SM_IU_S_ERROR_CHILLERERROR = 66;
        private const int SIG_KNX_SM_IU_S_ERROR_CHILLERNUM = 67;
        private const int SIG_KNX_SM_IU_S_FILTER_SIGN = 68;
        private const int SIG_KNX_SM_IU_C_FILTER_RESET = 69;
        private const int SIG_KNX_SM_IU_S_COMM_STATUS = 70;
        private const int SIG_KNX_SM_IU_C_RC_DISABLED = 71;
        private const int SIG_KNX_SM_IU_S_RC_DISABLED = 72;
        private const int SIG_KNX_SM_IU_C_BUZZERSOUND = 73;
        private const int SIG_KNX_SM_IU_S_TYPE = 74;
        private const int SIG_KNX_SM_IU_C_HW_ONOFF = 75;
        private const int SIG_KNX_SM_IU_S_HW_ONOFF = 76;
        private const int SIG_KNX_SM_IU_C_HW_MODE_HEHT = 77;
        private const int SIG_KNX_SM_IU_S_HW_MODE_HEHT = 78;
        private const int SIG_KNX_SM_IU_C_HW_MODE_EHS = 79;
        private const int SIG_KNX_SM_IU_S_HW_MODE_EHS = 80;
        private const int SIG_KNX_SM_IU_C_HW_ECOMODE = 81;
        private const int SIG_KNX_SM_IU_S_HW_ECOMODE = 82;
        private const int SIG_KNX_SM_IU_C_HW_STANDBYMODE = 83;
        private const int SIG_KNX_SM_IU_S_HW_STANDBYMODE = 84;
        private const int SIG_KNX_SM_IU_C_HW_POWERMODE = 85;
        private const int SIG_KNX_SM_IU_S_HW_POWERMODE = 86;
        private const int SIG_KNX_SM_IU_C_HW_FORCEMODE = 87;
        private const int SIG_KNX_SM_IU_S_HW_FORCEMODE = 88;
        private const int SIG_KNX_SM_IU_C_HW_SETPOINT_HE = 89;
        private const int SIG_KNX_SM_IU_S_HW_SETPOINT_HE = 90;
        private const int SIG_KNX_SM_IU_C_HW_SETPOINT_HT = 91;
        private const int SIG_KNX_SM_IU_S_HW_SETPOINT_HT = 92;
        private const int SIG_KNX_SM_IU_C_HW_SETPOINT_EHS = 93;
        private const int SIG_KNX_SM_IU_S_HW_SETPOINT_EHS = 94;
        private const int SIG_KNX_SM_IU_S_HW_CURRTEMP = 95;
        private const int SIG_KNX_SM_IU_S_WI_TEMP = 96;
        private const int SIG_KNX_SM_IU_S_WO_TEMP = 97;
        private const int SIG_KNX_SM_IU_C_WO_SETPOINT_HE = 98;
        private const int SIG_KNX_SM_IU_S_WO_SETPOINT_HE = 99;
        private const int SIG_KNX_SM_IU_C_WO_SETPOINT_HT = 100;
        private const int SIG_KNX_SM_IU_S_WO_SETPOINT_HT = 101;
        private const int SIG_KNX_SM_IU_C_WO_SETPOINT_EHS = 102;
        private const int SIG_KNX_SM_IU_S_WO_SETPOINT_EHS = 103;
        private const int SIG_KNX_SM_IU_C_WO_SETPOINT_CHILLER = 104;
        private const int SIG_KNX_SM_IU_S_WO_SETPOINT_CHILLER = 105;
        private const int SIG_KNX_SM_IU_S_WO_SETPOINT_AVGTEMP = 106;
        private const int SIG_KNX_SM_IU_C_VENT_ONOFF = 107;
        private const int SIG_KNX_SM_IU_S_VENT_ONOFF = 108;
        private const int SIG_KNX_SM_IU_C_VENT_OPMODE = 109;
        private const int SIG_KNX_SM_IU_S_VENT_OPMODE = 110;
        private const int SIG_KNX_SM_IU_C_VENT_BYPASSMODE = 111;
        private const int SIG_KNX_SM_IU_S_VENT_BYPASSMODE = 112;
        private const int SIG_KNX_SM_IU_C_VENT_HEATEXMODE = 113;
        private const int SIG_KNX_SM_IU_S_VENT_HEATEXMODE = 114;
        private const int SIG_KNX_SM_IU_C_VENT_SLEEPMODE = 115;
        private const int SIG_KNX_SM_IU_S_VENT_SLEEPMODE = 116;
        private const int SIG_KNX_SM_IU_C_VENT_AUTOMODE = 117;
        private const int SIG_KNX_SM_IU_S_VENT_AUTOMODE = 118;
        private const int SIG_KNX_SM_IU_C_VENT_FS_ENUM = 119;
        private const int SIG_KNX_SM_IU_S_VENT_FS_ENUM = 120;
        private const int SIG_KNX_SM_IU_C_VENT_FS_SCALING = 121;
        private const int SIG_KNX_SM_IU_S_VENT_FS_SCALING = 122;
        private const int SIG_KNX_SM_IU_C_VENT_FS_LOW = 123;
        private const int SIG_KNX_SM_IU_S_VENT_FS_LOW = 124;
        private const int SIG_KNX_SM_IU_C_VENT_FS_HIGH = 125;
        private const int SIG_KNX_SM_IU_S_VENT_FS_HIGH = 126;
        private const int SIG_KNX_SM_IU_C_VENT_FS_TURBO = 127;
        private const int SIG_KNX_SM_IU_S_VENT_FS_TURBO = 128;

#endregion

        /// <summary>
        /// KNX half: object list, enabled list, group address and association tables, limits, and
        /// the operating-mode, fan, vane and sensor options that decide which unit signals exist.
        /// </summary>
        private InternalKNX_HVAC mInternal;
        /// <summary>
        /// SM half: unit list, enabled unit and outdoor-unit lists, and the SM object list that
        /// stays aligned with mInternal._knxObjects.
        /// </summary>
        private ExternalSM mExternal;

        /// <summary>
        /// Codes that CheckLicense returns and CheckProject turns into messages. CheckLicense
        /// answers "OK" when none applies.
        /// </summary>
        private const string ERROR_MAXOBJECTS = "MAXOBJECTS";
        private const string ERROR_MAXDEVICES = "MAXDEVICES";
        private const string ERROR_MAXGA = "MAXGA";
        private const string ERROR_MAXASSOCIATIONS = "MAXASSOCIATIONS";
        /// <summary>
        /// Only compared with 0 in UpdateProjectLicense. It is private and never assigned in this
        /// class, so it keeps the int default 0.
        /// </summary>
        private int licenseType;


        ////public variables
        public const int MAX_LENGTH_STATETEXT = 24;
        public const int MAX_LENGTH_STRING = 32;
        public const int MAX_LENGTH_PWD = 20;

        /// <summary>
        /// Null until InitializeComms stores the communication object. LoadExternalConfigOptions
        /// passes it on to the external side.
        /// </summary>
        private SelroTor _mComm;
        /// <summary>
        /// Override list, keyed by IU, OU and signal. ParseDefaultGANode replaces it,
        /// UpdateGADefaultCollection edits it, GetKNXAddressInOrder reads it during signal
        /// creation, and GetInternalXMLNode saves it.
        /// </summary>
        private List<GroupAddressSM> defaultGAList;

        /// <summary>
        /// These are raised with Invoke. A host that has not subscribed gets a
        /// NullReferenceException on the first unit, grid or save notification.
        /// </summary>
        public override event EventHandler UpdateSignalsGridView;
        public override event EventHandler UpdateThisSignalGridView;
        public override event EventHandler UpdateNeedSave;
        public override event EventHandler AutoEnumKNXColMainHandler;

        /// <summary>
        /// OEM code 0 is registered for every project of this type.
        /// </summary>
        public JalvirixProjectKNXSM(INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            // The KNX half is created first, because the four subscriptions below route its grid,
            // auto-enumeration and DefaultGA events into this class.
            mInternal = new InternalKNX_HVAC();
            // KNX-side grid refreshes reach the host through UpdateSignalsGridView, with an empty
            // string as sender.
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            // Lets the KNX protocol parser hand its DefaultGA node to ParseDefaultGANode, which
            // replaces defaultGAList with its children.
            mInternal.ParseDefaultGANode += ParseDefaultGANode;


            // The SM half keeps the unit list and the SM objects. Its object list must grow and
            // shrink in step with the KNX list.
            mExternal = new ExternalSM();
            // Starts empty, so every address is the computed default until overrides are loaded or
            // entered.
            defaultGAList = new List<GroupAddressSM>();


            // oemCodes belongs to the base class. This project type adds only code 0.
            oemCodes.Add(0);
        }

        private void AutoEnumKNXGroupAddress(object sender, EventArgs e)
        {
            
            // Sender and arguments are passed through unchanged. With no subscriber, Invoke
            // throws.
            AutoEnumKNXColMainHandler.Invoke(sender, e);
        }

        /// <summary>
        /// Replaces the whole override list from the XML node passed as sender. Each child must
        /// carry the OU, IU, SignalIdx and GA attributes or Convert throws.
        /// </summary>
        private void ParseDefaultGANode(object sender, EventArgs e)
        {
            // A fresh list is made before reading, so overrides from an earlier load are dropped
            // rather than merged.
            defaultGAList = new List<GroupAddressSM>();
            // The sender is the DefaultGA element. Each child element becomes one override, in
            // document order.
            foreach (XmlNode signalNode in (XmlNode)sender)
            {
                GroupAddressSM gaItem;
                gaItem = new GroupAddressSM();
                // Items are added one at a time, so if a later child fails to convert, the entries
                // read before it stay in the new list.
                gaItem.OU = Convert.ToInt32(signalNode.Attributes["OU"].Value);
                gaItem.IU = Convert.ToInt32(signalNode.Attributes["IU"].Value);
                gaItem.signalIdx = Convert.ToInt32(signalNode.Attributes["SignalIdx"].Value);
                // The GA text is stored as it appears in the file. It is not checked or converted
                // here.
                gaItem.groupAddress = signalNode.Attributes["GA"].Value;
                defaultGAList.Add(gaItem);
            }
        }
        /// <summary>
        /// Stores a user-edited group address as an override, but only when it differs from the
        /// computed default, so defaults never enter the list.
        /// </summary>
        private void UpdateGADefaultCollection(object sender, EventArgs e)
        {
            // The sender carries the edited address text. Args[0] is the object's index in the
            // full _smObjects list, not in an enabled list.
            string newGA = (string)sender;
            int id = (int)((MyEventArgs)e).Args[0];
            // Unit, outdoor unit and signal spec index of that SM object form the override key,
            // the same triple that GetKNXAddressInOrder looks up.
            int iu = mExternal._smObjects[id].unitID;
            int ou = mExternal._smObjects[id].OUid;
            int signalIdx = mExternal._smObjects[id].signalSpecIndex;

            // An edit equal to the computed default is ignored, so an existing override for the
            // same triple is left as it is.
            if (newGA != GetDefaultGAValue(iu, ou, signalIdx))
            {
                // There is at most one override per IU/OU/signal triple. A match is updated in
                // place, and the struct is copied back because it is a value type.
                int idxFound = defaultGAList.FindIndex(x => (x.IU == iu && x.OU == ou && x.signalIdx == signalIdx));
                if (idxFound != -1)
                {
                    GroupAddressSM gaItem = defaultGAList[idxFound];
                    gaItem.groupAddress = newGA;
                    defaultGAList[idxFound] = gaItem;
                }
                else
                {
                    GroupAddressSM gaItem;
                    gaItem = new GroupAddressSM();
                    gaItem.IU = iu;
                    gaItem.OU = ou;
                    gaItem.signalIdx = signalIdx;
                    gaItem.groupAddress = newGA;
                    defaultGAList.Add(gaItem);
                }
            }
        }

        /// <summary>
        /// Builds the default group address as main/middle/sub. signalIdx is made 1-based first.
        /// Unit bands end at 15, 30, 45 and 60 and each band uses middle groups 1..5. Example: unit
        /// 0, signal 2 gives "1/1/4", and unit 16, signal 2 gives "2/2/3".
        /// </summary>
        private string GetDefaultGAValue(int unitIndex, int ou, int signalIdx)
        {
            // saddr holds the numeric address that each branch fills from a string or a sum. It is
            // turned back into text at the end.
            ushort saddr = 0;
            // From here signalIdx is 1-based. For example, SIG_KNX_SM_ALL_ONOFF (3) becomes 4, so
            // its raw broadcast address is 4 + 14 = 18.
            signalIdx = signalIdx + 1;
            // A unit index of -1 marks signals not tied to an indoor unit. When ou is also -1 the
            // signal is broadcast, otherwise it belongs to an outdoor unit, and outdoor unit 2
            // gives "0/1/3".
            if (unitIndex == -1)
            {
                // For broadcast signals the raw address is the 1-based signal index plus 14, not a
                // three-level string.
                if (ou == -1) //BROADCAST
                    saddr = (ushort)(signalIdx + SIG_KNX_SM_IU_C_OPMODE_HVAC);
                else//OU->0/1/ou+1
                    JalvirixKNX.ConvertStringToKNXAddress("0/1/" + (ou + 1).ToString(), out saddr);
            }
            else
            {
                // First band: units 0 to 14 map to main groups 1 to 15 in middle group 1. Unit 4
                // with signal 20 gives 5/1/22, since the sub-group is the 0-based signal plus 2.
                if (unitIndex < SIG_KNX_SM_IU_S_OPMODE_HVAC)
                {
                    JalvirixKNX.ConvertStringToKNXAddress((unitIndex + 1) + "/1/" + (signalIdx + 1), out saddr);
                }
                else if (unitIndex < SIG_KNX_SM_IU_C_MODE_FAN)
                {
                    // In this band the sub-group is the 1-based signal index with no further +1,
                    // unlike the other bands.
                    JalvirixKNX.ConvertStringToKNXAddress((unitIndex + 1 - SIG_KNX_SM_IU_S_OPMODE_HVAC) + "/2/" + (signalIdx), out saddr);
                }
                else if (unitIndex < SIG_KNX_SM_IU_S_FANSPEED_MID)
                {
                    // Units 30 to 44 use main group unitIndex - 29 in middle group 3. Unit 30 with
                    // signal 12 gives 1/3/14.
                    JalvirixKNX.ConvertStringToKNXAddress((unitIndex + 1 - SIG_KNX_SM_IU_C_MODE_FAN) + "/3/" + (signalIdx + 1), out saddr);
                }
                else if (unitIndex < SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_IU)
                {
                    // Units 45 to 59 use middle group 4. Unit 50 with signal 12 gives 6/4/14.
                    JalvirixKNX.ConvertStringToKNXAddress((unitIndex + 1 - SIG_KNX_SM_IU_S_FANSPEED_MID) + "/4/" + (signalIdx + 1), out saddr);
                }
                else
                {
                    // Every unit from 60 upward lands in middle group 5 with main group unitIndex
                    // - 59. Unit 61 with signal 12 gives 2/5/14.
                    JalvirixKNX.ConvertStringToKNXAddress((unitIndex + 1 - SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_IU) + "/5/" + (signalIdx + 1), out saddr);
                }
            }
            // The address is always formatted as three levels, using the project's
            // extended-address setting.
            return JalvirixKNX.ConvertKNXAddressToString(saddr, 3, mInternal.useExtendedAddresses);
        }



        /// <summary>
        /// Fixed compatibility identifier for this project type.
        /// </summary>
        public override CompID CompatibilityID
        {
            get
            {
                return CompID.SM_ACN_KNX;
            }
            // The setter accepts any value and discards it.
            set
            {
            }
        }

        public override void ParseInternalProtocol(XmlNode node)
        {
            // All KNX parsing is delegated. defaultGAList changes here only if InternalKNX_HVAC
            // raises ParseDefaultGANode while parsing.
            mInternal.ParseProtocol(node);
        }

        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            // Serialises the KNX side. The returned element is what the caller stores as the
            // internal protocol node.
            XmlElement iNode = mInternal.GetXMLProtocol(node, xDoc);
            // The DefaultGA element is written only when overrides exist, and it goes under the
            // caller's node, not under the returned protocol node.
            if (defaultGAList.Count != 0)
            {
                // One DefaultGAElement per override, with the same four attribute names that
                // ParseDefaultGANode reads, so a saved list loads back into the same entries.
                XmlElement gaCollection = xDoc.CreateElement("DefaultGA");
                foreach (var item in defaultGAList)
                {
                    XmlElement gaElement = xDoc.CreateElement("DefaultGAElement");
                    gaElement.SetAttribute("OU", item.OU.ToString());
                    gaElement.SetAttribute("IU", item.IU.ToString());
                    gaElement.SetAttribute("SignalIdx", item.signalIdx.ToString());
                    gaElement.SetAttribute("GA", item.groupAddress);
                    gaCollection.AppendChild(gaElement);
                }
                node.AppendChild(gaCollection);
            }


            return iNode;
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            // SM parsing is delegated. Once both halves are loaded, the two object lists must have
            // equal length, because every index is used on both.
            mExternal.ParseProtocol(node);
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
            // The caller's node is passed straight through. No DefaultGA data is written on the
            // external side.
            return mExternal.GetXMLProtocol(node, xDoc);
        }

        public override XBLNode CreateInternalXBLNode()
        {
            return mInternal.CreateInternalXBLNode();
        }

        public override XBLNode CreateExternalXBLNode()
        {
            return mExternal.CreateExternalXBLNode();
        }

        /// <summary>
        /// Builds the download tables. Enabled KNX and SM objects are copied pairwise by position,
        /// so both lists must stay index-aligned and equal in length.
        /// </summary>
        public override void PreXBLActions()
        {
            // A new link table on each run, so collections from an earlier download are not
            // carried over.
            mLinkTable = new LinkTable();
            // All four enabled lists restart empty. MountUnitsArray fills the unit lists later,
            // and the loop below fills the object lists.
            mInternal._enabledKnxObjects = new List<KNXComObject>();
            mExternal._enabledUnitList = new List<SMUnit>();
            mExternal._enabledOUUnits = new List<SM_OUUnit>();
            mExternal._enabledSMObjects = new List<SMObject>();

            // i indexes both full lists, so _knxObjects and _smObjects must still be aligned and
            // of equal length. Only the KNX half's commEnabled decides whether a pair is included.
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                if (mInternal._knxObjects[i].commEnabled)
                {
                    KNXComObject copiedObject = mInternal._knxObjects[i];
                    // externalID is renumbered to the position in the enabled list, which links
                    // each KNX copy to the SM copy added at the same step.
                    copiedObject.externalID = (short)(mInternal._enabledKnxObjects.Count);
                    // The KNX copy and its SM partner are added in the same iteration, which keeps
                    // the two enabled lists aligned too.
                    mInternal._enabledKnxObjects.Add(copiedObject);

                    // The SM object at the same full-list position is the partner of the KNX
                    // object chosen above.
                    SMObject copiedObjectSM = mExternal._smObjects[i];
                    // Example: with objects 0, 2 and 3 enabled, they become enabled positions 0, 1
                    // and 2, and both halves of pair 2 get externalID 1.
                    copiedObjectSM.externalID = (short)(mExternal._enabledSMObjects.Count);
                    mExternal._enabledSMObjects.Add(copiedObjectSM);
                }
            }

            // Conversions must be built before link tables, because the grouping below reads each
            // SM object's conversionID.
            CreateConversionsTable();

            // Grouping runs for every unit in _unitList, enabled or not, but only objects already
            // in the enabled SM list can take part.
            foreach (var unit in mExternal._unitList)
            {
                // Status objects of one unit that share a signalIndex are collapsed into one
                // link-table entry. From then on each object points at the table and its
                // conversion is cleared to 255.
                var objectsList0 = mExternal._enabledSMObjects.Where(x => x.isStatus && x.unitID == unit.idx).ToList();
                // Distinct signalIndex values among this unit's enabled status objects. Each value
                // is tested as a possible group.
                List<int> unitCantSignals = objectsList0.Select(x => x.signalIndex).Distinct().ToList();
                foreach (var signalIndex in unitCantSignals)
                {
                    // A signalIndex of -1 is never grouped, even when several status objects share
                    // it.
                    List<SMObject> grouppedObjects = objectsList0.Where(x => x.signalIndex == signalIndex && x.isStatus && x.signalIndex != -1).ToList();
                    // A lone object keeps its own externalID and conversion. Only two or more
                    // status objects sharing a signalIndex get a link-table collection.
                    if (grouppedObjects.Count > 1)
                    {
                        List<int> connectedObjs = new List<int>();
                        List<int> connectedConv = new List<int>();
                        foreach (var grObj in grouppedObjects)
                        {
                            // The collection lists the members' enabled positions, still held in
                            // externalID at this point, next to each member's own conversion.
                            connectedObjs.Add(grObj.externalID);
                            connectedConv.Add(grObj.conversionID);
                        }
                        // The index returned for the new collection is written into each member's
                        // externalID below.
                        int createdLT = mLinkTable.CreateLinkTableCollection(0, connectedObjs, connectedConv);
                        for (int j = 0; j < grouppedObjects.Count; j++)
                        {
                            if (grouppedObjects[j].signalIndex == signalIndex)
                            {
                                // Located by configID. The value is unique, because DeleteObject,
                                // MoveRow and the insert helpers keep configID equal to the
                                // full-list position.
                                int itemIdx = mExternal._enabledSMObjects.FindIndex(x => x.configID == grouppedObjects[j].configID);
                                if (itemIdx != -1)
                                {
                                    SMObject item = mExternal._enabledSMObjects[itemIdx];
                                    item.useLinkTable = true;
                                    // From here an SM object's externalID can be a link-table
                                    // index instead of its enabled position. Positions below are
                                    // read from the KNX side's externalID only.
                                    item.externalID = (short)createdLT;
                                    // The collection now carries the conversion, so the object
                                    // itself gets 255, the no-conversion marker.
                                    item.conversionID = 255;
                                    mExternal._enabledSMObjects[itemIdx] = item;
                                }
                            }
                        }
                    }
                }

            }

            // The unit arrays must be mounted before relative IU/OU indexes can be computed below.
            mExternal.MountUnitsArray();

            // Second pass over the KNX side. Each externalID is changed from an enabled position
            // to the packed SM ID of its partner.
            for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
            {
                KNXComObject tempObject = mInternal._enabledKnxObjects[i];
                // This lookup relies on externalID still being the enabled-list position set
                // above.
                SMObject tempSM = mExternal._enabledSMObjects[tempObject.externalID];

                // Both relative indexes default to -1, which is what ConstructSMExternalID
                // receives for broadcast objects.
                int unitRelativeIdx = -1;
                int ouRelativeIdx = -1;
                // A unit index takes precedence. The outdoor-unit index is computed only for
                // objects that have no unit.
                if (tempSM.unitID != -1)
                {
                    // The unit's position among enabled units. ParseChangeOfValue maps this
                    // numbering back through _enabledUnitList.
                    unitRelativeIdx = JalvirixSM.GetRelativeIUIndex(tempSM, mExternal._enabledUnitList);
                }
                else if (tempSM.OUid != -1)
                {
                    // The outdoor unit's position among enabled outdoor units, matching the
                    // _enabledOUUnits lookup in ParseChangeOfValue.
                    ouRelativeIdx = JalvirixSM.GetRelativeOUIndex(tempSM, mExternal._enabledOUUnits);
                }

                // The KNX object's externalID is replaced by the packed SM ID the device uses, so
                // externalID changes meaning at this step.
                tempObject.externalID = (short)JalvirixSM.ConstructSMExternalID(tempSM, unitRelativeIdx, ouRelativeIdx, false);
                mInternal._enabledKnxObjects[i] = tempObject;
            }
        }

        /// <summary>
        /// 255 marks "no conversion". An SM object also gets a conversion list when only its paired
        /// KNX object has filters, but that list is built from the SM object's own filter and
        /// operation IDs.
        /// </summary>
        private void CreateConversionsTable()
        {
            // Conversions are regenerated on each download. The IDs returned below are positions
            // in this list.
            activeConversions = new List<Conversion>();

            // Mappings are shared by reference with mRemappings, not copied.
            activeMappings = mRemappings;
            // KNX pass first. Each enabled KNX object ends with either a conversion-list index or
            // 255.
            for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
            {
                int convID = 255;
                // Only objects with at least one filter or operation get a list, and all others
                // keep 255.
                if (mInternal._enabledKnxObjects[i].filterIDs.Count > 0 || mInternal._enabledKnxObjects[i].operationIDs.Count > 0)
                {
                    convID = JalvirixConversion.CreateConversionList(mInternal._enabledKnxObjects[i].filterIDs,
                                                                    mInternal._enabledKnxObjects[i].operationIDs,
                                                                        mFilters, mOperations, activeConversions);
                }
                KNXComObject tempObj = mInternal._enabledKnxObjects[i];
                tempObj.conversionID = (short)convID;
                mInternal._enabledKnxObjects[i] = tempObj;
            }
            // SM pass, with the same 255 default and the same test on the object's own filters and
            // operations.
            for (int i = 0; i < mExternal._enabledSMObjects.Count; i++)
            {
                int convID = 255;
                // Still the shared enabled position, because link-table renumbering of SM
                // externalIDs happens after this method returns.
                int idx = mExternal._enabledSMObjects[i].externalID;
                if (mExternal._enabledSMObjects[i].filterIDs.Count > 0 || mExternal._enabledSMObjects[i].operationIDs.Count > 0 || mInternal._enabledKnxObjects[idx].filterIDs.Count > 0)
                {
                    convID = JalvirixConversion.CreateConversionList(mExternal._enabledSMObjects[i].filterIDs,
                                                                        mExternal._enabledSMObjects[i].operationIDs,
                                                                            mFilters, mOperations, activeConversions);
                }
                SMObject tempObj = mExternal._enabledSMObjects[i];
                tempObj.conversionID = (short)convID;
                mExternal._enabledSMObjects[i] = tempObj;
            }
        }


        public override void PostXBLActions()
        {
        }

        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            return true;
        }

        /// <summary>
        /// Applies licence limits only when licenseType is 0. The code maps to the unit cap, and an
        /// unknown code means no object limit (-1) with 64 units. Code 16 caps objects at 1500
        /// while the other listed codes allow 10000.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            // Convert.ToInt32 returns 0 for a null string, which lands in the default branch.
            // Non-numeric text throws before any limit changes.
            int appLicenseInt = Convert.ToInt32(appLicense);
            // licenseType keeps its default 0, so this branch runs on every call.
            if (licenseType == 0)
            {
                // The code is the unit cap: 4, 8, 16, 32 or 64 units, with the object limits
                // shown.
                switch (appLicenseInt)
                {
                    case 4:
                        mInternal.maxObjects = 10000;
                        mExternal.maxObjects = 10000;
                        mExternal.maxUnits = 4;
                        break;
                    case 8:
                        mInternal.maxObjects = 10000;
                        mExternal.maxObjects = 10000;
                        mExternal.maxUnits = 8;
                        break;
                    case 16:
                        mExternal.maxUnits = 16;
                        mInternal.maxObjects = 1500;
                        mExternal.maxObjects = 1500;
                        break;
                    case 32:
                        mInternal.maxObjects = 10000;
                        mExternal.maxObjects = 10000;
                        mExternal.maxUnits = 32;
                        break;
                    case 64:
                        mInternal.maxObjects = 10000;
                        mExternal.maxObjects = 10000;
                        mExternal.maxUnits = 64;
                        break;
                    default:
                        // With -1 objects, maxGAddress and maxAssociations are not derived below
                        // and keep whatever values they had.
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        mExternal.maxUnits = 64;
                        break;
                }

                //Update GAAddress and AssocTable defaults
                if (mInternal.maxObjects != -1)
                {
                    // Example: code 16 gives 1500 group addresses and 3000 associations, and codes
                    // 4, 8, 32 and 64 give 10000 and 20000.
                    mInternal.maxGAddress = mInternal.maxObjects;
                    mInternal.maxAssociations = mInternal.maxObjects * 2;
                }
            }
        }

        /// <summary>
        /// Indexes 1..3 set fixed object limits and leave the unit cap unchanged. Index 0 and
        /// unknown indexes reset to unlimited and then re-derive limits from the device code when
        /// one is given.
        /// </summary>
        public override void SetManualLicense(int selectedIndex, string deviceLicense)
        {
            // The index comes from the manual licence choice. CheckLicense and GetMaxSignals read
            // the limits set here.
            switch (selectedIndex)
            {
                case 1:
                    // Cases 1 to 3 change only maxObjects. maxGAddress, maxAssociations and
                    // maxUnits keep their earlier values, because UpdateProjectLicense is not
                    // called.
                    mInternal.maxObjects = 100;
                    mExternal.maxObjects = 100;
                    break;
                case 2:
                    mInternal.maxObjects = 500;
                    mExternal.maxObjects = 500;
                    break;
                case 3:
                    mInternal.maxObjects = 3000;
                    mExternal.maxObjects = 3000;
                    break;
                case 0:
                default:
                    //easy license. We will need the INT code to update.
                    mInternal.maxObjects = -1;
                    mExternal.maxObjects = -1;

                    // With no device licence, objects stay unlimited and the unit, GA and
                    // association limits keep their previous values.
                    if (deviceLicense != null)
                    {
                        // A non-numeric device licence string makes Convert.ToInt32 throw.
                        UpdateProjectLicense(deviceLicense);
                    }
                    break;
            }
        }

        public override int GetActiveSignals()
        {
            // Counts over the full list, so the result equals the number of pairs that
            // PreXBLActions or CheckLicense put into the enabled lists.
            int countActive = 0;
            foreach (KNXComObject obj in mInternal._knxObjects)
            {
                if (obj.commEnabled)
                    countActive++;
            }
            return countActive;
        }

        public override int GetMaxSignals()
        {
            // -1 means no object limit applies.
            return mInternal.maxObjects;
        }

        internal static string GetLicenseComment(string appLicense)
        {
            // Returns the same placeholder text for every licence value.
            return "-";
        }

        private void UpdateSignals(object sender, EventArgs e)
        {
            // The host receives an empty string as sender instead of the KNX side's sender.
            UpdateSignalsGridView.Invoke("", e);
        }

        private void UpdateThisSignal(object sender, EventArgs e)
        {
            CellModification tempObject = (CellModification)sender;
            UpdateThisSignalGridView.Invoke(tempObject, e);
        }

        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            UpdateNeedSave.Invoke("", e);
        }

        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // Column 0 holds the 1-based object number.
            int objID = Convert.ToInt32(dataGridViewRow.Cells[0].Value) - 1;

            // Flags follow the SM half. A control shows only W, a status shows R and T, and every
            // flag that does not apply is blanked.
            if (!mExternal._smObjects[objID].isStatus)
            {
                //control
                dataGridViewRow.Cells[mInternal.COL_R].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_T].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_W].Value = "W";
            }
            else
            {
                //status
                dataGridViewRow.Cells[mInternal.COL_W].Value = "  ";
                // Two spaces is the cleared-flag text, the same default GetButtonValue returns for
                // columns it does not handle.
                dataGridViewRow.Cells[mInternal.COL_U].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_RI].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_R].Value = "R";
                dataGridViewRow.Cells[mInternal.COL_T].Value = "T";
            }

            // Every flag column is made read-only whatever its text, so the flags set above cannot
            // be toggled from the grid. The listening and sending address columns stay editable.
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_VALUES].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_DPT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_U].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_T].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_RI].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_W].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_R].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_LISTENING].ReadOnly = false;
            dataGridViewRow.Cells[mInternal.COL_SENDING].ReadOnly = false;
            // External columns sit after all internal ones, hence the columnsCount offset on each.
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_UNIT].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_IU].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_OU].ReadOnly = true;

            return dataGridViewRow;

        }

        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<string[]> signalsGridViewValues = new List<string[]>();
            List<DataGridViewRow> populatedRows = new List<DataGridViewRow>();
            try
            {
                // The loop is bounded by objectsCount, not the list Count, so the count must be
                // refreshed after every list change, as the unit handlers do.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    string[] commonParameters = new string[mInternal.columnsCount]; ;
                    string[] specificParameters = new string[mExternal.columnsCount]; ;

                    //create a row
                    DataGridViewRow singleRow = new DataGridViewRow();
                    // Internal cells are added first and external ones after them. This gives the
                    // column layout that CheckThisRowSpecific addresses with columnsCount offsets.
                    mInternal.PopulateRow(ref singleRow, i);
                    mExternal.PopulateRow(ref singleRow, i);

                    // ConversionsEnabled returns false in this class, so no conversion cell is
                    // added here.
                    if (ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref singleRow, i);
                    }

                    // The back colour comes from the base class. The fore colour greys rows whose
                    // SM device is disabled.
                    Color evenBackCell = GetRowBackColor(i);
                    Color evenForeCell = GetRowForeColor(i);

                    foreach (DataGridViewCell rowCell in singleRow.Cells)
                    {
                        rowCell.Style.BackColor = evenBackCell;
                        rowCell.Style.ForeColor = evenForeCell;
                    }
                    populatedRows.Add(singleRow);
                    // CheckThisRowSpecific edits and returns the same row instance, so the row
                    // already stored in populatedRows receives the flags and read-only settings.
                    singleRow = CheckThisRowSpecific(singleRow, -1, populatedRows.Count - 1);
                }
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteLog(Resources.message_errorDataGrid + ex.Message);
                // On any error no rows are returned at all, rather than the rows built before the
                // failure.
                populatedRows.Clear();
            }
            return populatedRows;
        }

        private void PopulateExtraParameters(ref DataGridViewRow row, int i)
        {
            //OPENFORM BUTTON
            DataGridViewTextButtonCell conversionCell = new DataGridViewTextButtonCell();
            conversionCell = new DataGridViewTextButtonCell();
            // Runs on a button click. The row is taken from the grid's first selected cell, found
            // by going two parents up from the button control, so it need not be row i.
            conversionCell.ButtonClickHandler = delegate (object o, TextButton.TextButtonEventArgs e)
            {
                DataGridViewCell senderCell = ((DataGridView)((Control)o).Parent.Parent).SelectedCells[0];
                // Column 0 is the 1-based object number. Subtracting 1 gives the index used on
                // both full lists.
                int objIndex = Convert.ToInt32(senderCell.OwningRow.Cells[0].Value) - 1;
                int idxObject = objIndex;
                ConversionObject convInternalObject = JalvirixConversion.GetConversionObject(mInternal._knxObjects[idxObject]);
                ConversionObject convExternalObject = JalvirixConversion.GetConversionObject(mExternal._smObjects[idxObject]);
                // The dialog is disposed when the block ends, after its results have been copied
                // into both objects.
                using (frmSelectConversion mappingForm = new frmSelectConversion(mFilters, mOperations, convInternalObject, convExternalObject, INTERNAL_PROTOCOLS.KNX, EXTERNAL_PROTOCOLS.SM))
                {
                    mappingForm.ShowDialog();

                    // Objects and cell text change only when the dialog reports that results are
                    // to be saved.
                    if (mappingForm.saveResults)
                    {
                        // Both halves are replaced from the dialog, even if only one of them was
                        // edited.
                        mInternal._knxObjects[idxObject] = JalvirixConversion.ReplaceConversions(mInternal._knxObjects[idxObject], mappingForm.InternalObject);
                        mExternal._smObjects[idxObject] = JalvirixConversion.ReplaceConversions(mExternal._smObjects[idxObject], mappingForm.ExternalObject);

                        // Same rule as the initial cell text: Enabled when either half has a
                        // filter or operation, otherwise "-".
                        if (mappingForm.InternalObject.filterIDs.Count > 0 || mappingForm.InternalObject.operationIDs.Count > 0)
                        {
                            e.Text = "Enabled";
                        }
                        else if (mappingForm.ExternalObject.filterIDs.Count > 0 || mappingForm.ExternalObject.operationIDs.Count > 0)
                        {
                            e.Text = "Enabled";
                        }
                        else
                        {
                            e.Text = "-";
                        }


                        UpdateNeedSave.Invoke("", e);
                    }
                }
                // The click is marked handled whether or not the dialog was saved.
                e.Handled = true;
            };


            // Initial text: Enabled when either half has conversions, with the KNX half tested
            // first.
            if (mInternal._knxObjects[i].filterIDs.Count > 0 || mInternal._knxObjects[i].operationIDs.Count > 0)
            {
                conversionCell.Value = "Enabled";
            }
            else if (mExternal._smObjects[i].filterIDs.Count > 0 || mExternal._smObjects[i].operationIDs.Count > 0)
            {
                conversionCell.Value = "Enabled";
            }
            else
            {
                conversionCell.Value = "-";
            }
            row.Cells.Add(conversionCell);

            // Virtual rows show their conversion state but cannot be edited.
            if (mInternal._knxObjects[i].isVirtual)
                conversionCell.ReadOnly = true;
        }

        public override void UpdateObjectsFromRowInfo(DataGridViewRow oldDataRow, int rowIndex)
        {
            DataGridViewRow tempDataRow = new DataGridViewRow();
            // Column 0 is the 1-based object number. The same index is used on both halves, so the
            // row must belong to an aligned pair.
            int localIndexChanged = Convert.ToInt32(oldDataRow.Cells[0].Value) - 1;
            // columnsInternal and columnsExternal come from the base class. They must match the
            // column counts each half used when the row was built.
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                // The value is copied explicitly after Clone, so each half saves exactly what the
                // grid showed.
                newCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(newCell);
            }

            // The internal half is saved before the external one. Each receives a row of only its
            // own columns, starting at cell 0.
            mInternal.SaveThisRow(tempDataRow, localIndexChanged);

            tempDataRow = new DataGridViewRow();
            for (int i = columnsInternal; i < columnsInternal + columnsExternal; i++)
            {
                DataGridViewCell newCell = (DataGridViewCell)oldDataRow.Cells[i].Clone();
                newCell.Value = oldDataRow.Cells[i].Value;
                tempDataRow.Cells.Add(newCell);
            }
            mExternal.SaveThisRow(tempDataRow, localIndexChanged);


        }

        /// <summary>
        /// After a removal every object is renumbered so that configID and externalID equal the
        /// list position again. Callers deleting several objects must go from the highest index
        /// down.
        /// </summary>
        public override void DeleteObject(int index)
        {
            // The same index is removed from both lists, so the pairing holds for every position
            // after it.
            mInternal._knxObjects.RemoveAt(index);
            mExternal._smObjects.RemoveAt(index);

            // Counts follow the lists, so later loops bounded by objectsCount stay in range.
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;

            // Example: deleting index 3 of 10 objects leaves 9, and the former object 4 gets
            // configID 3.
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KNXComObject pBacNetObject = mInternal._knxObjects[i];
                pBacNetObject.configID = (short)i;
                // externalID is also reset to the position. PreXBLActions sets its own values on
                // the enabled copies before download.
                pBacNetObject.externalID = (short)i;
                mInternal._knxObjects[i] = pBacNetObject;
            }

            for (int i = 0; i < mExternal._smObjects.Count; i++)
            {
                SMObject pBacNetObject = mExternal._smObjects[i];
                pBacNetObject.configID = (short)i;
                pBacNetObject.externalID = (short)i;
                mExternal._smObjects[i] = pBacNetObject;
            }

        }

        public override bool IsRemovableRow(int index)
        {
            // Rows are never removable from the grid. Signals appear and disappear through unit
            // and outdoor-unit changes instead.
            return false;
        }

        public override bool IsVirtualRow(int index)
        {
            if (mInternal._knxObjects[index].isVirtual)
                return true;
            else
                return false;
        }

        internal bool IsControl(int index)
        {
            // A control is any object whose SM half is not a status, which is the same test
            // CheckThisRowSpecific uses for its W flag.
            if (!mExternal._smObjects[index].isStatus)
                return true;
            else
                return false;
        }

        public override bool IsGeneralRow(int index)
        {
            if (mInternal._knxObjects[index].isGeneral)
                return true;
            else
                return false;
        }

        private Color GetColorTemplate(int groupID, bool dark)
        {
            // Even groups take one shade of base colour 5 and odd groups the other, so consecutive
            // groups 2 and 3 alternate.
            if (groupID % 2 == 0)
            {
                return JalvirixColors.GetBaseColor(5, false);
            }
            else
            {
                return JalvirixColors.GetBaseColor(5, true);
            }
        }

        public override Color GetRowForeColor(int objectIndex)
        {
            // Rows whose SM device is disabled use the disabled fore colour, and all other rows
            // are black.
            if (!mExternal.IsEnabledDevice(mExternal._smObjects[objectIndex]))
            {
                return JalvirixColors.FORE_CELL_DISABLED;
            }
            return Color.Black;
        }

        /// <summary>
        /// Swaps two neighbouring rows in both lists and adjusts configID by one each, which keeps
        /// configID equal to the position. Index 0 moving up or the last row moving down throws.
        /// </summary>
        public override void MoveRow(int index, bool moveDown)
        {
            KNXComObject tempObject = mInternal._knxObjects[index];
            SMObject tempSMObject = mExternal._smObjects[index];
            // Example: moving index 4 down gives the object at 4 configID 5 and the one at 5
            // configID 4, then swaps the two positions in both lists.
            if (moveDown)
            {
                KNXComObject nextObject = mInternal._knxObjects[index + 1];
                tempObject.configID += 1;
                nextObject.configID -= 1;

                SMObject nextObjectSM = mExternal._smObjects[index + 1];
                tempSMObject.configID += 1;
                nextObjectSM.configID -= 1;

                mInternal._knxObjects[index] = nextObject;
                mInternal._knxObjects[index + 1] = tempObject;

                mExternal._smObjects[index] = nextObjectSM;
                mExternal._smObjects[index + 1] = tempSMObject;
            }
            else
            {
                // Moving up mirrors the same steps with index - 1, so configID again ends equal to
                // position.
                KNXComObject prevObject = mInternal._knxObjects[index - 1];
                tempObject.configID -= 1;
                prevObject.configID += 1;

                SMObject prevObjectSM = mExternal._smObjects[index - 1];
                tempSMObject.configID -= 1;
                prevObjectSM.configID += 1;

                mInternal._knxObjects[index] = prevObject;
                mInternal._knxObjects[index - 1] = tempObject;

                mExternal._smObjects[index] = prevObjectSM;
                mExternal._smObjects[index - 1] = tempSMObject;
            }
        }

        /// <summary>
        /// The checks run in a fixed order: KNX params, SM params, licence, then objects. The first
        /// failure's message is returned, and "0" means the project passed.
        /// </summary>
        public override string CheckProject(ref int firstError, bool isDHCP)
        {
            //DEFAULT PARAMS
            string paramCheck;
            // A false result stops the check before SM parameters are examined.
            if (CheckKNXParams() == false)
            {
                return "Error checking KNX parameters";
            }

            // The SM check reports success as the string "0".
            if ((paramCheck = mExternal.CheckSMParams(ref firstError)) != "0")
            {
                return paramCheck;
            }

            //CHECKING LICENSE

            string check = CheckLicense();
            // ERROR_MAXDEVICES is never produced by CheckLicense, so only these three cases apply.
            if (check == ERROR_MAXOBJECTS)
            {
                // Each licence message ends with the limit that was exceeded, for example 1500
                // objects under licence code 16.
                return Resources.error_maxObjects + mInternal.maxObjects.ToString();
            }
            else if (check == ERROR_MAXGA)
            {
                return Resources.error_maxGA + mInternal.maxGAddress.ToString();
            }
            else if (check == ERROR_MAXASSOCIATIONS)
            {
                return Resources.error_maxAssociations + mInternal.maxAssociations.ToString();
            }

            // Only enabled KNX objects are checked, in list order. The first failing object stops
            // the loop.
            paramCheck = CheckObjects(ref firstError);
            // Success depends on firstError staying -1, not on the returned string.
            if (firstError == -1)
            {
                return "0";
            }
            else
            {
                return paramCheck;
            }
        }

        private bool CheckKNXParams()
        {
            return true;
        }

        public override void UpdateConversionIndexes()
        {
            //REMOVE CONVERSIONS WITH IDX TO FILTER/OPERATIONS OUT OF RANGE
            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                KNXComObject newObj = mInternal._knxObjects[i];
                // Going from the end lets RemoveAt drop entries without skipping the entry that
                // shifts into the freed slot.
                for (int j = newObj.filterIDs.Count; j > 0; j--)
                {
                    // An id of mFilters.Count or more no longer names a filter. With 3 filters,
                    // ids 0 to 2 stay and 3 is removed.
                    if (newObj.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        newObj.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = newObj.operationIDs.Count; j > 0; j--)
                {
                    if (newObj.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        newObj.operationIDs.RemoveAt(j - 1);
                    }
                }
                // The trimmed object is written back into the list.
                mInternal._knxObjects[i] = newObj;
            }
            // The SM half is trimmed by the same rules against the same filter and operation
            // tables.
            for (int i = 0; i < mExternal._smObjects.Count; i++)
            {
                SMObject newObj = mExternal._smObjects[i];
                for (int j = newObj.filterIDs.Count; j > 0; j--)
                {
                    if (newObj.filterIDs[j - 1].id > mFilters.Count - 1)
                    {
                        newObj.filterIDs.RemoveAt(j - 1);
                    }
                }
                for (int j = newObj.operationIDs.Count; j > 0; j--)
                {
                    if (newObj.operationIDs[j - 1].id > mOperations.Count - 1)
                    {
                        newObj.operationIDs.RemoveAt(j - 1);
                    }
                }
                mExternal._smObjects[i] = newObj;
            }
        }

        public override Form LoadInternalForm()
        {
            // GetInternalForm comes from the base class and must return an frmInternalKNX_HVAC, or
            // the cast throws.
            frmInternalKNX_HVAC origenConf = (frmInternalKNX_HVAC)GetInternalForm();
            origenConf.UpdateInfo += new EventHandler(this.UpdateInfoInternal);
            // Not a top-level window, so the host can embed it and let it fill its container.
            origenConf.TopLevel = false;
            origenConf.AutoScroll = true;
            origenConf.Dock = System.Windows.Forms.DockStyle.Fill;
            origenConf.SetVanesPosition(false);
            // Each of these four option events rebuilds the whole signal table from the new
            // setting, then copies user flags and addresses back.
            origenConf.UpdateOpMode += new EventHandler(UpdateOpMode);
            origenConf.UpdateFanSpeed += new EventHandler(UpdateFanSpeed);
            origenConf.UpdateVanePos += new EventHandler(UpdateVanePos);
            origenConf.UpdateTempSensor += new EventHandler(UpdateTempSensor);
            return origenConf;
        }
        public override Form LoadExternalForm()
        {
            // The external form's unit events drive all creation and deletion of unit signals.
            frmExternalSM origenConf = (frmExternalSM)GetExternalForm();
            // The four handlers differ in scope: store only, enable or disable, rebuild one unit's
            // signals, and rebuild every unit.
            origenConf.ModifyUnitNoUpdate += new EventHandler<MyEventArgs>(ModifyUnitNoUpdate);
            origenConf.AddRemoveUnit += new EventHandler<MyEventArgs>(AddRemoveUnit);
            origenConf.ModifyUnit += new EventHandler<MyEventArgs>(ModifyUnit);
            origenConf.InitializeUnits += new EventHandler(InitializeUnits);
            origenConf.TopLevel = false;
            origenConf.AutoScroll = true;
            origenConf.Dock = System.Windows.Forms.DockStyle.Fill;
            return origenConf;
        }

        private string CheckObjects(ref int firstError)
        {
            // Disabled objects are never checked, so problems on them do not block the project.
            List<KNXComObject> tempObjectList = mInternal._knxObjects.Where(x => x.commEnabled).ToList();
            for (int i = 0; i < tempObjectList.Count; i++)
            {
                // firstError is passed through so the callee can record which object failed.
                string check = mInternal.CheckProjectObjects(tempObjectList[i], ref firstError);
                if (check != "0")
                    return check;
            }
            return "0";
        }

        /// <summary>
        /// Rebuilds the enabled lists only for counting, and clears them on success. A failing
        /// return leaves them filled.
        /// </summary>
        private string CheckLicense()
        {
            // Replaces whatever enabled lists an earlier download left behind.
            mInternal._enabledKnxObjects = new List<KNXComObject>();
            mExternal._enabledSMObjects = new List<SMObject>();

            for (int i = 0; i < mInternal._knxObjects.Count; i++)
            {
                if (mInternal._knxObjects[i].commEnabled)
                {
                    KNXComObject copiedObject = mInternal._knxObjects[i];
                    // Only the KNX copies get their enabled position here. The SM copies keep the
                    // externalID stored in the full list.
                    copiedObject.externalID = (short)(mInternal._enabledKnxObjects.Count);
                    mInternal._enabledKnxObjects.Add(copiedObject);
                    mExternal._enabledSMObjects.Add(mExternal._smObjects[i]);
                }
            }

            // Group addresses and associations are mounted from the enabled lists, so those lists
            // must be filled first. A limit of -1 disables each check.
            mInternal.MountGroupAddressesObject();
            // Example: with the code-16 limits, 1501 group addresses fail here even when the
            // object count is within 1500.
            if ((mInternal.maxGAddress != -1) && (mInternal._groupAddresses.Count > mInternal.maxGAddress))
            {
                return ERROR_MAXGA;
            }

            mInternal.MountAssociationsObject();
            if ((mInternal.maxAssociations != -1) && (mInternal._associations.Count > mInternal.maxAssociations))
            {
                return ERROR_MAXASSOCIATIONS;
            }

            // Objects are checked last. Any failure returns before the clearing below, so the
            // lists stay filled.
            if ((mInternal.maxObjects != -1) && (mInternal._enabledKnxObjects.Count > mInternal.maxObjects))
            {
                return ERROR_MAXOBJECTS;
            }

            mExternal._enabledSMObjects.Clear();
            mInternal._enabledKnxObjects.Clear();

            // CheckProject compares only against the three error codes, so "OK" counts as a pass.
            return "OK";
        }

        public override void ParseChangeOfValue(string line, ref int id, ref float value, int idProtocol, ref int optParam1)
        {
            // Output parameters are written in place. On success id is a full-list index and value
            // the parsed number, and on any failure both become -1.
            try
            {
                // Lines starting with "0" are KNX lines. The first four hex digits after ':' are
                // the point ID and the next four are the group address.
                if (line.StartsWith("0"))
                {
                    // This runs twice so that a trailing "\r\n" pair is stripped completely.
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    // Example: "0KX:00050A03=21.5;C" splits into "0KX:00050A03" and "21.5;C".
                    var splittedWithHex = line.Split(new char[] { '=' });
                    // The address text is what lies between ':' and '=', here "00050A03". Fewer
                    // than eight characters make Substring throw into the catch.
                    string addrString = splittedWithHex[0].Split(new char[] { ':' })[1];
                    int inputAddress = Int32.Parse(addrString.Substring(0, 4), NumberStyles.HexNumber);
                    int outputAddress = Int32.Parse(addrString.Substring(4, 4), NumberStyles.HexNumber);

                    //External IDs are 1-based, internal IDs 0-based
                    inputAddress = inputAddress - 1;

                    // The point ID indexes the enabled list, so _enabledKnxObjects must match the
                    // list built for the last download.
                    var index = mInternal._enabledKnxObjects[inputAddress].configID;

                    //we are using full index
                    id = index;

                    // An "f" or empty value is reported as 0xFF rather than parsed.
                    if (splittedWithHex[1] == "f" || splittedWithHex[1] == "")
                    {
                        // 0xFF is stored in the float, so callers see 255.
                        value = (int)0xFF;
                    }
                    else
                    {
                        //Remove Units String
                        string dataValue = splittedWithHex[1].Split(new char[] { ';' })[0];
                        // An "inf" value returns with id already set and value left unchanged.
                        if (dataValue == "inf")
                        {
                            return;
                        }
                        // InvariantCulture makes '.' the decimal separator whatever the machine's
                        // locale, so "21.5" parses as 21.5.
                        value = float.Parse(dataValue, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                else
                {
                    //1SM:710024=f or 1SM:710024=p500;Pa 
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    if (line.EndsWith("\n") || line.EndsWith("\r"))
                        line = line.Substring(0, line.Length - 1);
                    // Example from above: "1SM:710024=f" splits into "1SM:710024" and "f".
                    var splittedWithHex = line.Split(new char[] { '=' });
                    // The hex text after ':' is parsed whole. For 710024 the value is 0x710024,
                    // and the masks below look only at its low 16 bits.
                    int externalID = Int32.Parse(splittedWithHex[0].Split(new char[] { ':' })[1], NumberStyles.HexNumber);

                    // The three flag bits are shifted by 15, 14 and 13 (the values of the
                    // constants used), so each test compares a single bit against 1 or 0.
                    bool isAll = (externalID & 0x00008000) >> SIG_KNX_SM_IU_S_OPMODE_HVAC == 1;
                    bool isRead = (externalID & 0x00004000) >> SIG_KNX_SM_IU_C_OPMODE_HVAC == 1;
                    bool isIU = (externalID & 0x00002000) >> SIG_KNX_SM_IU_S_ONOFF == 0;
                    // Bits 6..12 carry the unit index and bits 0..5 the signal index. Example:
                    // external ID 0x2045 gives isIU false, unit 1, signal 5.
                    int unitIndex = (externalID & 0x00001FC0) >> 6;
                    // For 0x710024 all three flag bits are clear, so it is not broadcast, not
                    // read, and an indoor unit. The unit index is 0 and the signal is 0x24, which
                    // is 36.
                    int signalIndex = (externalID & 0x0000003F);

                    // A unit index from the device is a position among enabled units, so it is
                    // turned into the unit's own idx before the lookup.
                    if (!isAll && unitIndex != -1 && isIU && mExternal._enabledUnitList.Count > unitIndex)
                    {
                        // Example: with enabled units whose idx values are 3 and 7, device unit 1
                        // becomes 7. An index beyond the enabled list is left unchanged.
                        unitIndex = mExternal._enabledUnitList[unitIndex].idx;
                    }
                    SMObject parsedObject;
                    if (isAll)
                    {
                        // Broadcast objects are matched by signal index alone, whatever the read
                        // bit says.
                        parsedObject = mExternal._enabledSMObjects.Find(x => x.unitID == -1 && x.OUid == -1 && x.signalIndex == signalIndex);
                    }
                    else if (isIU)
                    {
                        // isStatus == !isRead, so a clear read bit selects the status object and a
                        // set one the control object of the same signal.
                        parsedObject = mExternal._enabledSMObjects.Find(x => x.unitID == unitIndex && x.signalIndex == signalIndex && x.isStatus == !isRead);
                    }
                    else
                    {
                        // For an outdoor unit, the index picks an entry of the enabled outdoor
                        // list, and that entry's address is what the objects store as OUid.
                        int ouIndex = mExternal._enabledOUUnits[unitIndex].address;
                        parsedObject = mExternal._enabledSMObjects.Find(x => x.OUid == ouIndex && x.signalIndex == signalIndex);
                    }

                    // If Find matches nothing it returns a default SMObject, so id becomes that
                    // default's configID instead of an error.
                    id = parsedObject.configID;

                    // Only "f" is special on this path. An empty value falls through to
                    // float.Parse, which throws into the catch.
                    if (splittedWithHex[1] == "f")
                    {
                        value = (int)0xFF;
                    }
                    else
                    {
                        //Remove Units String
                        value = float.Parse(splittedWithHex[1].Split(new char[] { ';' })[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }


                }
            }
            catch (Exception ex)
            {
                // Any format error, missing list entry or failed parse ends here.
                JalvirixLog.WriteError("Error Parsing console COV. Error: " + ex.Message);
                id = -1;
                value = -1;
            }
        }

        /// <summary>
        /// Column 1 builds a KNX write line. Other columns build an SM line using relative unit
        /// indexes, and an empty result means nothing to send.
        /// </summary>
        public override string CreateUpdateValueLine(string value, int rowIndex, int columnIndex, int id, string priority = "16")
        {
            string line = "";
            try
            {
                // Column 1 stands for the KNX side of the viewer, and every other column is
                // treated as SM.
                if (columnIndex == 1)
                {
                    //CREATE KNX OBJECT LINE
                    string tempString = JalvirixKNX.CreateSignalViewerLineNoPrefix(mInternal._knxObjects[id], rowIndex, value);
                    // An empty result from the KNX helper is returned as is, without a prefix.
                    if (tempString == "")
                        return "";
                    else
                        line = "0KX:" + tempString;
                }
                else
                {
                    //CREATE SMART MANAGER OBJECT LINE
                    SMObject tempObj = mExternal.GetSortedObject(mExternal._smObjects[id]);
                    int unitRelativeIdx = -1;
                    int ouRelativeIdx = -1;
                    // Relative indexes are computed as in PreXBLActions, so the line names the
                    // unit by its position among enabled units.
                    if (tempObj.unitID != -1)
                    {
                        unitRelativeIdx = JalvirixSM.GetRelativeIUIndex(tempObj, mExternal._enabledUnitList);
                    }
                    else if (tempObj.OUid != -1)
                    {
                        ouRelativeIdx = JalvirixSM.GetRelativeOUIndex(tempObj, mExternal._enabledOUUnits);
                    }

                    line = JalvirixSM.CreateSignalViewerLineNoPrefix(tempObj, value, unitRelativeIdx, ouRelativeIdx);
                    if (line == "")
                        return "";

                    // "1SM:" does not start with '0', which is how ParseChangeOfValue tells SM
                    // lines from KNX lines.
                    line = "1SM:" + line;
                }

                return line;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateUpdateValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// SM read lines are built only for status objects, with the packed ID as 8 hex digits. KNX
        /// lines use the 1-based point ID and group address as 4 hex digits each.
        /// </summary>
        public override string CreateAskValueLine(int xblRealIndex, int columnIndex, int objectIndex)
        {
            try
            {
                string line;
                // Column 1 builds a KNX read request, and any other column builds an SM one.
                if (columnIndex == 1)
                {
                    //CREATE KNX OBJECT LINE
                    string pointIDstr = (xblRealIndex + 1).ToString("X");

                    //Padding Left 4
                    pointIDstr = pointIDstr.PadLeft(4, '0');

                    // The group address is the sending address of the KNX object at objectIndex in
                    // the full list. The point number comes from xblRealIndex.
                    string exernalAddressStr = mInternal._knxObjects[objectIndex].sendingAddress.address.ToString("X");
                    exernalAddressStr = exernalAddressStr.PadLeft(4, '0');

                    // Example: xblRealIndex 4 and sending address 0x0A03 give "0KX:00050A03?".
                    line = "0KX:" + pointIDstr + exernalAddressStr + "?";
                }
                else
                {
                    //CREATE SMART MANAGER OBJECT LINE
                    try
                    {
                        // GetSortedObject is applied first. Its result, not the raw list entry,
                        // supplies isStatus and the unit indexes.
                        SMObject tempObj = mExternal.GetSortedObject(mExternal._smObjects[objectIndex]);

                        if (!tempObj.isStatus)
                        {
                            return "";
                        }

                        int unitRelativeIdx = -1;
                        int ouRelativeIdx = -1;
                        if (tempObj.unitID != -1)
                        {
                            unitRelativeIdx = JalvirixSM.GetRelativeIUIndex(tempObj, mExternal._enabledUnitList);
                        }
                        else if (tempObj.OUid != -1)
                        {
                            ouRelativeIdx = JalvirixSM.GetRelativeOUIndex(tempObj, mExternal._enabledOUUnits);
                        }

                        // Packed the same way as in PreXBLActions. A packed ID of 0x2045 gives
                        // "1SM:00002045?".
                        string externalId = JalvirixSM.ConstructSMExternalID(tempObj, unitRelativeIdx, ouRelativeIdx, false).ToString("X");
                        externalId = externalId.PadLeft(8, '0');

                        line = "1SM:" + externalId + "?";
                    }

                    catch (Exception ex)
                    {
                        JalvirixLog.WriteError(ex);
                        // This fallback line differs from the normal form: it has no leading '1'
                        // and ends with ';'.
                        line = "SM:FFFFFFFF?;";
                    }
                }
                return line;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Element 0 is the KNX read line and element 1 the SM line. Element 1 is empty for
        /// controls, and both are empty on failure.
        /// </summary>
        public override string[] CreateAskValueLines(int id, int xblRealIndex)
        {
            try
            {
                string[] lines = new string[2];
                //CREATE KNX OBJECT LINE
                int pointID = xblRealIndex + 1;
                // Point numbers are 1-based, so xblRealIndex 0 gives "0001".
                string pointIDstr = pointID.ToString("X");

                //Padding Left 4
                pointIDstr = pointIDstr.PadLeft(4, '0');

                string exernalAddressStr;
                // id selects the pair in the full lists, while xblRealIndex gives only the point
                // number. Callers must pass values that refer to the same object.
                KNXComObject tempKNX = mInternal._knxObjects[id];
                exernalAddressStr = tempKNX.sendingAddress.address.ToString("X");

                exernalAddressStr = exernalAddressStr.PadLeft(4, '0');
                lines[0] = "0KX:" + pointIDstr + exernalAddressStr + "?";

                //CREATE SMART MANAGER OBJECT LINE
                SMObject tempObj2 = mExternal.GetSortedObject(mExternal._smObjects[id]);

                //Ignore for controls 
                if (!tempObj2.isStatus)
                {
                    lines[1] = "";
                }
                else
                {

                    int unitRelativeIdx = -1;
                    int ouRelativeIdx = -1;
                    if (tempObj2.unitID != -1)
                    {
                        unitRelativeIdx = JalvirixSM.GetRelativeIUIndex(tempObj2, mExternal._enabledUnitList);
                    }
                    else if (tempObj2.OUid != -1)
                    {
                        ouRelativeIdx = JalvirixSM.GetRelativeOUIndex(tempObj2, mExternal._enabledOUUnits);
                    }

                    string externalId = JalvirixSM.ConstructSMExternalID(tempObj2, unitRelativeIdx, ouRelativeIdx, false).ToString("X");
                    externalId = externalId.PadLeft(8, '0');

                    lines[1] = "1SM:" + externalId + "?";
                }
                return lines;
            }
            catch (Exception ex)
            {
                // Both elements are empty strings, so callers can index [0] and [1] without a null
                // check.
                string[] lines1 = new string[2] { "", "" };
                JalvirixLog.WriteError("Unable to CreateAskValueLine: " + ex.Message);
                return lines1;
            }
        }

        /// <summary>
        /// The current lists are copied for restore. Any row failure rolls back both lists and
        /// reports the failing row.
        /// </summary>
        public override void PopulateProjectFromDataGridView(DataGridView dgv_excel, bool addSignals)
        {
            mInternal._knxObjectsForRestore = new List<KNXComObject>();
            // ToList takes a separate list of the current entries, so adding to or clearing
            // _knxObjects below leaves the restore list intact.
            mInternal._knxObjectsForRestore = mInternal._knxObjects.ToList();
            mExternal._smObjectsForRestore = new List<SMObject>();
            mExternal._smObjectsForRestore = mExternal._smObjects.ToList();
            // Stays -1 until the loop starts, so the catch can tell a failure before the first row
            // from a failure at a given row.
            int i = -1;
            try
            {
                // With addSignals the rows are appended after the existing pairs. Otherwise both
                // lists are emptied first and replaced.
                if (addSignals)
                {
                    for ( i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        bool isGeneralRow = false;
                        // A "-" in the SM Unit column marks a general row. A null cell makes
                        // ToString throw into the catch, which reports row i.
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            isGeneralRow = true;
                        }
                        // Internal fields start at column 0. The new object's index is the current
                        // objectsCount, which is its future list position.
                        KNXComObject tempKNX = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i],
                                                                                    0, mInternal.objectsCount, isGeneralRow);
                        mInternal._knxObjects.Add(tempKNX);
                        mInternal.objectsCount++;

                        // The SM half reads the same sheet row from columnsCount onward, so each
                        // row yields one aligned pair.
                        SMObject tempSM = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i],
                                                                                mInternal.columnsCount, mExternal.objectsCount, isGeneralRow);
                        mExternal._smObjects.Add(tempSM);
                        mExternal.objectsCount++;
                    }

                }
                else
                {
                    // Replace mode: both lists and both counts are reset before any row is read.
                    mInternal._knxObjects.Clear();
                    mExternal._smObjects.Clear();
                    mInternal.objectsCount = 0;
                    mExternal.objectsCount = 0;

                    for (i = 0; i < dgv_excel.Rows.Count; i++)
                    {
                        bool isGeneralRow = false;
                        if (dgv_excel.Rows[i].Cells[mInternal.columnsCount + mExternal.COL_UNIT].Value.ToString() == "-")
                        {
                            isGeneralRow = true;
                        }
                        KNXComObject tempKNX = mInternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i],
                                                                                    0, mInternal.objectsCount, isGeneralRow);
                        mInternal._knxObjects.Add(tempKNX);
                        mInternal.objectsCount++;

                        SMObject tempSM = mExternal.ExtractObjectInfoFromRow(dgv_excel.Rows[i],
                                                                                mInternal.columnsCount, mExternal.objectsCount, isGeneralRow);
                        mExternal._smObjects.Add(tempSM);
                        mExternal.objectsCount++;
                    }
                }

                //Recalculate points
                mInternal.objectsCount = mInternal._knxObjects.Count;
                // Counts are taken from the lists. The grid refresh runs before the restore copies
                // are cleared, so if a refresh handler throws, the catch can still restore.
                mExternal.objectsCount = mExternal._smObjects.Count;

                //Populate signalsdatagridview
                UpdateSignalsGridView.Invoke("", new EventArgs());
                //Clear the restore lists
                mInternal._knxObjectsForRestore.Clear();
                mExternal._smObjectsForRestore.Clear();
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError(ex);
                // i is the 0-based row that failed. -1 means the failure came before the first row
                // was read.
                if (i == -1)
                {
                    // Application.OpenForms[0] is the message owner, so at least one form must be
                    // open.
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdate, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MetroMessageBox.Show(Application.OpenForms[0], Resources.message_unableUpdateIndex + i.ToString(), "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                //Restore lists
                mInternal._knxObjects = mInternal._knxObjectsForRestore.ToList();
                // Both lists come back from the copies taken on entry, which drops every row
                // appended before the failure.
                mExternal._smObjects = mExternal._smObjectsForRestore.ToList();

                //Recalculate points
                mInternal.objectsCount = mInternal._knxObjects.Count;
                mExternal.objectsCount = mExternal._smObjects.Count;

                //Clear the restore lists
                mInternal._knxObjectsForRestore.Clear();
                mExternal._smObjectsForRestore.Clear();
            }

        }

        /// <summary>
        /// The external half is checked only if the internal half is not ERROR, and the more severe
        /// result is returned.
        /// </summary>
        public override RowValidation CheckExcelRowIntegrity(DataGridViewRow row, out string errorMessage)
        {
            RowValidation check = RowValidation.OK;
            DataGridViewRow tempDataRow = new DataGridViewRow();
            // Internal cells are cloned into a new row, so the checker sees only its own columns,
            // starting at index 0.
            for (int i = 0; i < columnsInternal; i++)
            {
                DataGridViewCell newCell = (DataGridViewCell)row.Cells[i].Clone();
                newCell.Value = row.Cells[i].Value;
                tempDataRow.Cells.Add(newCell);
                newCell.ReadOnly = false;
            }
            // errorMessage is set by the internal check and overwritten by the external check when
            // that one runs.
            check = mInternal.CheckThisExcelRow(tempDataRow, out errorMessage);
            if (check != RowValidation.ERROR)
            {
                tempDataRow = new DataGridViewRow();
                for (int i = columnsInternal; i < columnsExternal + columnsInternal; i++)
                {
                    DataGridViewCell newCell = (DataGridViewCell)row.Cells[i].Clone();
                    newCell.Value = row.Cells[i].Value;
                    tempDataRow.Cells.Add(newCell);
                    newCell.ReadOnly = false;
                }
                RowValidation check2 = this.mExternal.CheckThisExcelRow(tempDataRow, out errorMessage);
                // The enum values are compared numerically and the higher one is returned. An
                // equal or lower external result keeps the internal one.
                if (check2 > check)
                {
                    return check2;
                }
            }
            return check;
        }

        #region UpdatePropertyEvents

        private void UpdateInfoInternal(object sender, EventArgs e)
        {
            Control senderControl = (Control)sender;
            bool modifiedValue = false;
            // Controls are told apart by their Name. Any other name is ignored and never marks the
            // project as changed.
            switch (senderControl.Name)
            {
                case "tb_physicalAddress":
                    {
                        var saddr = JalvirixKNX.ConvertStringToPhysicalKNXAddress(senderControl.Text);
                        // The save flag is raised only when the value differs, but the value is
                        // assigned in either case.
                        if (mInternal.physicalAddress != saddr)
                            modifiedValue = true;
                        mInternal.physicalAddress = saddr;
                        break;
                    }
                case "cb_useExtAddresses":
                    {
                        var cb = (CheckBox)senderControl;
                        if (mInternal.useExtendedAddresses != cb.Checked)
                            modifiedValue = true;
                        mInternal.useExtendedAddresses = ((CheckBox)cb).Checked;
                        break;
                    }
                default:
                    break;
            }

            if (modifiedValue)
                UpdateNeedSave(sender, e);

        }

        /// <summary>
        /// Args are unit index, whether to refresh the grid, and whether to save when nothing
        /// changed. An unchanged unit only triggers a refresh.
        /// </summary>
        private void AddRemoveUnit(object sender, EventArgs e)
        {
            MyEventArgs myargs = (MyEventArgs)e;
            SMUnit temp = (SMUnit)sender;
            // Args[0] is a position in _unitList and is used directly as an index.
            int unitIndex = (int)myargs.Args[0];
            bool updateDP = (bool)myargs.Args[1];
            bool updateProjectSaveUnits = (bool)myargs.Args[2];
            // The old outdoor unit and enabled state are read before _unitList is overwritten
            // below.
            int oldOUIndex = mExternal._unitList[unitIndex].outdoorUnit;
            int newOUIndex = temp.outdoorUnit;
            bool oldEnabled = mExternal._unitList[unitIndex].enabled;
            bool newEnabled = temp.enabled;

            // SMUnitsEqual decides whether anything changed. Equal units never touch the lists.
            if (JalvirixSM.SMUnitsEqual(temp, mExternal._unitList[unitIndex]))
            {
                if (updateDP && updateProjectSaveUnits)
                {
                    UpdateSignalsGridView.Invoke("", e);
                    UpdateNeedSave.Invoke("", e);
                }
                return;
            }
            // Stored before any signal work, because DeleteUnitSignals, UpdateOUSignals and
            // CreateUnitSignals read the updated entry.
            mExternal._unitList[unitIndex] = temp;
            // A disabled unit loses its signals. Its outdoor-unit signal is then removed if no
            // other enabled unit uses that outdoor unit.
            if (!mExternal._unitList[unitIndex].enabled)
            {
                //delete unit signals
                DeleteUnitSignals(mExternal._unitList[unitIndex]);
                // UpdateOUSignals sees the unit as disabled, so it can only remove the old
                // outdoor-unit signal, never add one.
                UpdateOUSignals(oldOUIndex, newOUIndex, unitIndex);
            }
            else if (newEnabled && !oldEnabled)
            {
                // Only the disabled-to-enabled change creates signals. An enabled unit whose other
                // fields change is stored without touching its signals. The outdoor-unit signal
                // comes first, and the unit block then lands after it because -1 sorts below any
                // unit index.
                UpdateOUSignals(oldOUIndex, newOUIndex, unitIndex);
                CreateUnitSignals(mExternal._unitList[unitIndex]);
            }

            // Counts are refreshed in every changed case, because the grid loops over
            // objectsCount.
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;

            // Unlike the unchanged case, updateDP alone triggers both refresh and save here.
            if (updateDP)
            {
                UpdateSignalsGridView.Invoke("", e);
                UpdateNeedSave.Invoke("", e);
            }
        }
        /// <summary>
        /// Any change to an enabled unit rebuilds all of its signals, so per-signal user edits for
        /// that unit are lost. A disabled unit is only stored.
        /// </summary>
        private void ModifyUnit(object sender, EventArgs e)
        {
            MyEventArgs myargs = (MyEventArgs)e;
            SMUnit temp = (SMUnit)sender;
            // Args[0] is the _unitList position and Args[1] says whether to refresh the grid. This
            // handler reads no third argument.
            int unitIndex = (int)myargs.Args[0];
            bool updateDP = (bool)myargs.Args[1];
            int oldOUIndex = mExternal._unitList[unitIndex].outdoorUnit;
            int newOUIndex = temp.outdoorUnit;

            if (JalvirixSM.SMUnitsEqual(temp, mExternal._unitList[unitIndex]))
            {
                return;
            }
            mExternal._unitList[unitIndex] = temp;
            // A disabled unit keeps any signals it still has. Nothing is deleted on this path.
            if (!temp.enabled)
            {
                return;
            }
            // Deleting first leaves no objects of this unit, so the block CreateUnitSignals
            // inserts is its only set.
            DeleteUnitSignals(mExternal._unitList[unitIndex]);
            // Old and new outdoor units are compared against the other enabled units before any
            // outdoor-unit signal is removed or added.
            UpdateOUSignals(oldOUIndex, newOUIndex, unitIndex);
            CreateUnitSignals(mExternal._unitList[unitIndex]);
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;

            if (updateDP)
            {
                UpdateSignalsGridView.Invoke("", e);
            }
            UpdateNeedSave.Invoke("", e);
        }

        /// <summary>
        /// Keeps broadcast signals, drops all unit and outdoor-unit signals, then recreates outdoor
        /// units before units so unit signals are inserted after them.
        /// </summary>
        private void InitializeUnits(object sender, EventArgs e)
        {
            // The sender is the complete unit list.
            List<SMUnit> UnitsList = (List<SMUnit>)sender;
            // A copy is stored, so adding to or removing from the form's list later does not
            // change _unitList.
            mExternal._unitList = UnitsList.ToList();

            //delete OU point/AC Units
            List<SMObject> orderList = mExternal._smObjects.Where(x => { return x.unitID != -1 || x.OUid != -1; }).ToList().OrderByDescending(x => x.configID).ToList();
            // Deleted from the highest configID down. DeleteObject renumbers everything after the
            // removed index, so going upward would leave later stored configIDs pointing at the
            // wrong objects.
            foreach (SMObject obj in orderList)
            {
                DeleteObject(obj.configID);
            }
            //Create OU
            InitializeOUSignals();

            // Units are visited in list order, but each CreateUnitSignals call places its block by
            // unit index, not by call order.
            foreach (SMUnit unit in mExternal._unitList)
            {
                if (unit.enabled)
                {
                    CreateUnitSignals(unit);
                    mInternal.objectsCount = mInternal._knxObjects.Count;
                    mExternal.objectsCount = mExternal._smObjects.Count;
                }
            }
            UpdateSignalsGridView.Invoke("", e);
            UpdateNeedSave.Invoke("", e);
        }
        /// <summary>
        /// Stores the unit without touching any signals.
        /// </summary>
        private void ModifyUnitNoUpdate(object sender, EventArgs e)
        {
            MyEventArgs myargs = (MyEventArgs)e;
            SMUnit temp = (SMUnit)sender;
            int unitIndex = (int)myargs.Args[0];
            if (JalvirixSM.SMUnitsEqual(temp, mExternal._unitList[unitIndex]))
            {
                return;
            }
            // Only the stored unit changes. Signals, counts and the grid stay as they were.
            mExternal._unitList[unitIndex] = temp;
            UpdateNeedSave.Invoke("", e);
        }

        #endregion

        #region UnitSignals

        private void DeleteUnitSignals(SMUnit unit)
        {
            int unitIndex = unit.idx;
            // Selected by unitID on the SM side. The KNX partner goes too, because DeleteObject
            // removes the same index from both lists.
            List<SMObject> orderList = mExternal._smObjects.Where(x => x.unitID == unitIndex).ToList().OrderByDescending(x => x.configID).ToList();
            // Descending configID order keeps each remaining stored configID valid while
            // DeleteObject renumbers what follows.
            foreach (SMObject obj in orderList)
            {
                DeleteObject(obj.configID);
            }
        }

        /// <summary>
        /// Signals are inserted after the last object of any lower-indexed unit. Later objects are
        /// shifted by the count first and both lists are re-sorted by configID afterwards.
        /// </summary>
        private void CreateUnitSignals(SMUnit unit)
        {
            // Example: with 9 broadcast objects (0 to 8), 2 outdoor-unit objects (9 and 10) and no
            // other unit, unit 0 gets 11, because unitID -1 counts as lower than any unit index.
            int idToInsert = CalculteIdToInsert(unit.idx);
            // This count must equal the number of objects CreateSignalsWithParams creates for the
            // same unit and settings, or configIDs overlap or leave gaps.
            int signalsToAdd = GetSignalsToAdd(unit, mInternal.operatingModeConfig, mInternal.fanSpeedConfig, mInternal.tempSensorConfig);
            // Both halves get the same shift at idToInsert - 1, so pairs keep matching configIDs
            // after the insert.
            mInternal.IncrementIdxConfig(idToInsert - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(idToInsert - 1, signalsToAdd);
            // The new objects carry configIDs from idToInsert onward, which fill exactly the gap
            // opened above.
            CreateSignalsWithParams(unit, mInternal.operatingModeConfig, mInternal.fanSpeedConfig, mInternal.tempSensorConfig, idToInsert);
            // Sorting both lists by configID makes list position equal configID again, which
            // index-based code across the class depends on.
            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.configID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
        }

        /// <summary>
        /// KNX and SM objects are created in the same order from the same start index, so each pair
        /// shares a configID. Both halves must be changed together.
        /// </summary>
        private void CreateSignalsWithParams(SMUnit unit, OperatingMode opMode, FanSpeed fanSpeed, KNXTempSensor knxTempSensor, int configID = -1)
        {
            int idx;
            // configID -1 appends after the current last object. CreateUnitSignals always passes
            // an explicit start.
            if (configID == -1)
            {
                idx = mInternal._knxObjects.Count;
            }
            else
            {
                idx = configID;
            }

            //KNX
            if (unit.type != SMUnitType.ERV)
            {
                // ERV units skip this whole on/off and operating-mode group, but ERV_PLUS does
                // not. After the signal come the position, the status flag, enabled, GA mode 0,
                // not virtual and not general, and the control is always created before its
                // status.
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_ONOFF, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_ONOFF, idx++, true, true, 0, false, false);
                // HT units skip the operating mode and cool/heat pairs, but still get the 5.001
                // heat control below.
                if (unit.type != SMUnitType.HT)
                {
                    // One operating-mode pair is created, chosen by the base DPT among 20.105,
                    // 1-byte and legacy.
                    if (opMode.selDPT == Base_DPT_HVAC.DPT_20_105)
                    {
                        // The trailing number picks the conversion entry set up in
                        // InitializeConversions. It is given only on the side that needs
                        // remapping.
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_OPMODE_HVAC, idx++, false, true, 0, false, false, 0);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_OPMODE_HVAC, idx++, true, true, 0, false, false);
                    }
                    else if (opMode.selDPT == Base_DPT_HVAC.DPT_5X)
                    {
                        // No conversion number is passed here. Remappings 0 and 16 both map onto
                        // the values of this 1-byte list.
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_OPMODE_1BYTE, idx++, false, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_OPMODE_1BYTE, idx++, true, true, 0, false, false);
                    }
                    else if (opMode.selDPT == Base_DPT_HVAC.DPT_5X_LEG_ME)
                    {
                        // Remapping 16 turns legacy values into the 1-byte order. Legacy 0 (Cool)
                        // becomes 4 and legacy 4 (Auto) becomes 0.
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_OPMODE_LEGACY, idx++, false, true, 0, false, false, 16);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_OPMODE_LEGACY, idx++, true, true, 0, false, false);
                    }
                    if (opMode.dpt1100Enabled)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_COOLHEAT, idx++, false, true, 0, false, false, 2);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_COOLHEAT, idx++, true, true, 0, false, false);
                    }
                }
                // The 5.001 controls have no status partner, and HT units get only the heat one.
                if (opMode.dpt5001Enabled)
                {
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODEON_HEAT, idx++, false, true, 0, false, false);
                    if (unit.type != SMUnitType.HT)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODEON_COOL, idx++, false, true, 0, false, false);
                    }
                }
                // Bit mode signals: with both flags each mode is a control/status pair, and with
                // one flag only that side is created. The unit-type filters repeat in each branch,
                // except that EHS has no auto status.
                if (opMode.bitControl && opMode.bitStatus)
                {
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.EHS || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV_PLUS)
                    {
                        // Conversion 3 maps a KNX 1 to 0, the Auto code of the 1-byte list.
                        // Conversions 4 to 7 likewise give Heat 1, Cool 4, Fan 3 and Dry 2.
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_AUTO, idx++, false, true, 0, false, false, 3);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_AUTO, idx++, true, true, 0, false, false);
                    }
                    if (unit.type != SMUnitType.HT)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_HEAT, idx++, false, true, 0, false, false, 4);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_HEAT, idx++, true, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_COOL, idx++, false, true, 0, false, false, 5);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_COOL, idx++, true, true, 0, false, false);
                    }
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_FAN, idx++, false, true, 0, false, false, 6);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_FAN, idx++, true, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_DRY, idx++, false, true, 0, false, false, 7);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_DRY, idx++, true, true, 0, false, false);
                    }
                    if (unit.type == SMUnitType.CHILLER)
                    {
                        // Only chillers get the storage modes. Remappings 8 and 9 turn 1 into 5
                        // and 6, the two storage codes.
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_COOLSTORAGE, idx++, false, true, 0, false, false, 8);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_COOLSTORAGE, idx++, true, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_HEATSTORAGE, idx++, false, true, 0, false, false, 9);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_HEATSTORAGE, idx++, true, true, 0, false, false);
                    }
                }
                else if (opMode.bitControl)
                {
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.EHS || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV_PLUS)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_AUTO, idx++, false, true, 0, false, false, 3);
                    }
                    if (unit.type != SMUnitType.HT)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_HEAT, idx++, false, true, 0, false, false, 4);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_COOL, idx++, false, true, 0, false, false, 5);
                    }
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_FAN, idx++, false, true, 0, false, false, 6);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_DRY, idx++, false, true, 0, false, false, 7);
                    }
                    if (unit.type == SMUnitType.CHILLER)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_COOLSTORAGE, idx++, false, true, 0, false, false, 8);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_MODE_HEATSTORAGE, idx++, false, true, 0, false, false, 9);
                    }
                }
                else if (opMode.bitStatus)
                {
                    // EHS has an auto control in the branches above but no auto status here.
                    // GetSignalsToAdd counts it through its EHS && bitControl test.
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV_PLUS)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_AUTO, idx++, true, true, 0, false, false);
                    }
                    if (unit.type != SMUnitType.HT)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_HEAT, idx++, true, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_COOL, idx++, true, true, 0, false, false);
                    }
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_FAN, idx++, true, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_DRY, idx++, true, true, 0, false, false);
                    }
                    if (unit.type == SMUnitType.CHILLER)
                    {
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_COOLSTORAGE, idx++, true, true, 0, false, false);
                        CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_MODE_HEATSTORAGE, idx++, true, true, 0, false, false);
                    }
                }
            }
            // Fan speed signals exist only for IU units. The enumerated or scaling pair depends on
            // the DPT, and bit signals can be added on top of either.
            if (unit.type == SMUnitType.IU)
            {
                if (fanSpeed.dpt == DPTFanSpeed.DPT_VALUE1)
                {
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_ENUM, idx++, false, true, 0, false, false);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_ENUM, idx++, true, true, 0, false, false);
                }
                if (fanSpeed.dpt == DPTFanSpeed.DPT_SCALING)
                {
                    // The scaling control uses remapping 10, with thresholds 48, 82 and 100 mapped
                    // to speeds 1, 2 and 3.
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_SCALE, idx++, false, true, 0, false, false, 10);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_SCALE, idx++, true, true, 0, false, false);
                }
                if (fanSpeed.bitControl && fanSpeed.bitStatus)
                {
                    // The fan bit controls reuse the single-value remappings 4, 7 and 6, which
                    // give 1, 2 and 3 for low, mid and high.
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_LOW, idx++, false, true, 0, false, false, 4);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_LOW, idx++, true, true, 0, false, false);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_MID, idx++, false, true, 0, false, false, 7);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_MID, idx++, true, true, 0, false, false);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_HIGH, idx++, false, true, 0, false, false, 6);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_HIGH, idx++, true, true, 0, false, false);
                }
                else if (fanSpeed.bitControl)
                {
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_LOW, idx++, false, true, 0, false, false, 4);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_MID, idx++, false, true, 0, false, false, 7);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_HIGH, idx++, false, true, 0, false, false, 6);
                }
                else if (fanSpeed.bitStatus)
                {
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_LOW, idx++, true, true, 0, false, false);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_MID, idx++, true, true, 0, false, false);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_HIGH, idx++, true, true, 0, false, false);
                }
                if (fanSpeed.autoEnabled)
                {
                    // Remapping 1 swaps 0 and 1 between the KNX value and the SM value for
                    // manual/auto.
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FANSPEED_MANAUTO, idx++, false, true, 0, false, false, 1);
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FANSPEED_MANAUTO, idx++, true, true, 0, false, false);
                }
            }
            if (unit.type == SMUnitType.IU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VANES_SWING, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VANES_SWING, idx++, true, true, 0, false, false);
            }
            // EHS units get setpoint and ambient temperature only when the unit's own tempSensor
            // is enabled. The KNX temperature input also needs the project-wide sensor option.
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || (unit.type == SMUnitType.EHS && unit.tempSensor == SMTempSensor.ENABLED))
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_SETPOINT, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_SETPOINT, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_AC_TEMP, idx++, true, true, 0, false, false);
                if (knxTempSensor.enabled)
                {
                    CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_KNX_TEMP, idx++, false, true, 0, false, false);
                }
            }
            // Discharge setpoints come in IU and AHU variants, which differ in their allowed
            // ranges and computed addresses.
            if (unit.type == SMUnitType.IU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_IU, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_IU, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SMUnitType.AHU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_AHU, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_AHU, idx++, true, true, 0, false, false);
            }
            if (unit.type == SMUnitType.IU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_IU, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_IU, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SMUnitType.AHU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_AHU, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_AHU, idx++, true, true, 0, false, false);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_DISCH_CURRTEMP, idx++, true, true, 0, false, false);
            }
            // Every unit type gets the error code, communication status, remote-control disable
            // pair and unit type signals.
            CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_ERROR_CODE, idx++, true, true, 0, false, false);
            if (unit.type == SMUnitType.CHILLER)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_ERROR_CHILLERERROR, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_ERROR_CHILLERNUM, idx++, true, true, 0, false, false);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_FILTER_SIGN, idx++, true, true, 0, false, false);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_FILTER_RESET, idx++, false, true, 0, false, false);
            }
            CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_COMM_STATUS, idx++, true, true, 0, false, false);
            CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_RC_DISABLED, idx++, false, true, 0, false, false);
            CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_RC_DISABLED, idx++, true, true, 0, false, false);
            if (unit.type == SMUnitType.IU)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_BUZZERSOUND, idx++, false, true, 0, false, false);
            }
            CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_TYPE, idx++, true, true, 0, false, false);
            // Hot water signals cover HE, HT and EHS. The mode pair comes as an HE/HT variant or
            // an EHS variant, and EHS also gets force mode.
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_ONOFF, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_ONOFF, idx++, true, true, 0, false, false);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_MODE_HEHT, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_MODE_HEHT, idx++, true, true, 0, false, false);
            }
            if (unit.type == SMUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_MODE_EHS, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_MODE_EHS, idx++, true, true, 0, false, false);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_ECOMODE, idx++, false, true, 0, false, false, 3);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_ECOMODE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_STANDBYMODE, idx++, false, true, 0, false, false, 4);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_STANDBYMODE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_POWERMODE, idx++, false, true, 0, false, false, 7);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_POWERMODE, idx++, true, true, 0, false, false);
            }
            if (unit.type == SMUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_FORCEMODE, idx++, false, true, 0, false, false, 6);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_FORCEMODE, idx++, true, true, 0, false, false);
            }
            // One hot water setpoint pair per hot water type.
            if (unit.type == SMUnitType.HE)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_SETPOINT_HE, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_SETPOINT_HE, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SMUnitType.HT)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_SETPOINT_HT, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_SETPOINT_HT, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_HW_SETPOINT_EHS, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_SETPOINT_EHS, idx++, true, true, 0, false, false);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_HW_CURRTEMP, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WI_TEMP, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WO_TEMP, idx++, true, true, 0, false, false);
            }
            // One water-out setpoint pair per water type, and chillers also get an average
            // temperature status.
            if (unit.type == SMUnitType.HE)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_WO_SETPOINT_HE, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WO_SETPOINT_HE, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SMUnitType.HT)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_WO_SETPOINT_HT, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WO_SETPOINT_HT, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_WO_SETPOINT_EHS, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WO_SETPOINT_EHS, idx++, true, true, 0, false, false);
            }
            else if (unit.type == SMUnitType.CHILLER)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_WO_SETPOINT_CHILLER, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WO_SETPOINT_CHILLER, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_WO_SETPOINT_AVGTEMP, idx++, true, true, 0, false, false);
            }
            // Ventilation block for ERV and ERV_PLUS: 11 control/status pairs from on/off to
            // turbo.
            if (unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_ONOFF, idx++, false, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_ONOFF, idx++, true, true, 0, false, false);
                // Remapping 12 maps the vent operation modes 1 to 4 onto 0 to 3. The vent mode
                // bits that follow use 3, 4, 7 and 6, which produce the same 0 to 3.
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_OPMODE, idx++, false, true, 0, false, false, 12);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_OPMODE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_BYPASSMODE, idx++, false, true, 0, false, false, 3);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_BYPASSMODE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_HEATEXMODE, idx++, false, true, 0, false, false, 4);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_HEATEXMODE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_SLEEPMODE, idx++, false, true, 0, false, false, 7);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_SLEEPMODE, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_AUTOMODE, idx++, false, true, 0, false, false, 6);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_AUTOMODE, idx++, true, true, 0, false, false);
                // Remapping 13 maps vent fan speeds 1, 2 and 3 onto 0, 1 and 2.
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_FS_ENUM, idx++, false, true, 0, false, false, 13);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_FS_ENUM, idx++, true, true, 0, false, false);
                // Remapping 14 uses thresholds 49, 82 and 100 and outputs 2 to 4, not the 1 to 3
                // of the IU fan scaling.
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_FS_SCALING, idx++, false, true, 0, false, false, 14);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_FS_SCALING, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_FS_LOW, idx++, false, true, 0, false, false, 3);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_FS_LOW, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_FS_HIGH, idx++, false, true, 0, false, false, 4);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_FS_HIGH, idx++, true, true, 0, false, false);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_C_VENT_FS_TURBO, idx++, false, true, 0, false, false, 7);
                CreateKNXSMObject(unit.idx, -1, SIG_KNX_SM_IU_S_VENT_FS_TURBO, idx++, true, true, 0, false, false);
            }

            //SM
            if (configID == -1)
            {
                // The SM half restarts at the same start index, and its branches below repeat the
                // KNX conditions one for one.
                idx = mExternal._smObjects.Count;
            }
            else
            {
                idx = configID;
            }
            if (unit.type != SMUnitType.ERV)
            {
                // Here the first argument is post-incremented, so the second argument is one
                // higher. In the broadcast and outdoor-unit creators the order is reversed.
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 0, SIG_KNX_SM_IU_C_ONOFF, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 0, SIG_KNX_SM_IU_S_ONOFF, -1, -1, false);
                if (unit.type != SMUnitType.HT)
                {
                    if (opMode.selDPT == Base_DPT_HVAC.DPT_20_105)
                    {
                        // On the SM side the conversion number sits on the status object, followed
                        // by true. The KNX control at the same step carried the same number.
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_OPMODE_HVAC, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_OPMODE_HVAC, -1, 0, true);
                    }
                    else if (opMode.selDPT == Base_DPT_HVAC.DPT_5X)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_OPMODE_1BYTE, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_OPMODE_1BYTE, -1, -1, false);
                    }
                    else if (opMode.selDPT == Base_DPT_HVAC.DPT_5X_LEG_ME)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_OPMODE_LEGACY, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_OPMODE_LEGACY, -1, 16, true);
                    }
                    if (opMode.dpt1100Enabled)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_COOLHEAT, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_COOLHEAT, -1, 2, true);
                    }
                }
                if (opMode.dpt5001Enabled)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 29, SIG_KNX_SM_IU_C_MODEON_HEAT, -1, -1, false);
                    if (unit.type != SMUnitType.HT)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 30, SIG_KNX_SM_IU_C_MODEON_COOL, -1, -1, false);
                    }
                }
                if (opMode.bitControl && opMode.bitStatus)
                {
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.EHS || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV_PLUS)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_AUTO, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_AUTO, -1, 3, true);
                    }
                    if (unit.type != SMUnitType.HT)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_HEAT, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_HEAT, -1, 4, true);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_COOL, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_COOL, -1, 5, true);
                    }
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_FAN, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_FAN, -1, 6, true);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_DRY, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_DRY, -1, 7, true);
                    }
                    if (unit.type == SMUnitType.CHILLER)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_COOLSTORAGE, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_COOLSTORAGE, -1, 8, true);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_HEATSTORAGE, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_HEATSTORAGE, -1, 9, true);
                    }
                }
                else if (opMode.bitControl)
                {
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.EHS || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV_PLUS)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_AUTO, -1, -1, false);
                    }
                    if (unit.type != SMUnitType.HT)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_HEAT, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_COOL, -1, -1, false);
                    }
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_FAN, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_DRY, -1, -1, false);
                    }
                    if (unit.type == SMUnitType.CHILLER)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_COOLSTORAGE, -1, -1, false);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 1, SIG_KNX_SM_IU_C_MODE_HEATSTORAGE, -1, -1, false);
                    }
                }
                else if (opMode.bitStatus)
                {
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV_PLUS)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_AUTO, -1, 3, true);
                    }
                    if (unit.type != SMUnitType.HT)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_HEAT, -1, 4, true);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_COOL, -1, 5, true);
                    }
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_FAN, -1, 6, true);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_DRY, -1, 7, true);
                    }
                    if (unit.type == SMUnitType.CHILLER)
                    {
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_COOLSTORAGE, -1, 8, true);
                        mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 1, SIG_KNX_SM_IU_S_MODE_HEATSTORAGE, -1, 9, true);
                    }
                }
            }
            if (unit.type == SMUnitType.IU)
            {
                if (fanSpeed.dpt == DPTFanSpeed.DPT_VALUE1)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_ENUM, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_ENUM, -1, -1, false);
                }
                if (fanSpeed.dpt == DPTFanSpeed.DPT_SCALING)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_SCALE, -1, -1, false);
                    // The status uses remapping 11 (33, 67, 100), while the KNX control at this
                    // step used 10, so control and status thresholds differ as their allowed-value
                    // texts show.
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_SCALE, -1, 11, true);
                }
                if (fanSpeed.bitControl && fanSpeed.bitStatus)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_LOW, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_LOW, -1, 4, true);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_MID, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_MID, -1, 7, true);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_HIGH, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_HIGH, -1, 6, true);
                }
                else if (fanSpeed.bitControl)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_LOW, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_MID, -1, -1, false);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_HIGH, -1, -1, false);
                }
                else if (fanSpeed.bitStatus)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_LOW, -1, 4, true);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_MID, -1, 7, true);
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_HIGH, -1, 6, true);
                }
                if (fanSpeed.autoEnabled)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 3, SIG_KNX_SM_IU_C_FANSPEED_MANAUTO, -1, -1, false);
                    // The manual/auto status carries remapping 1, the same number the KNX control
                    // used.
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 3, SIG_KNX_SM_IU_S_FANSPEED_MANAUTO, -1, 1, true);
                }
            }
            if (unit.type == SMUnitType.IU)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 4, SIG_KNX_SM_IU_C_VANES_SWING, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 4, SIG_KNX_SM_IU_S_VANES_SWING, -1, -1, false);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || (unit.type == SMUnitType.EHS && unit.tempSensor == SMTempSensor.ENABLED))
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 2, SIG_KNX_SM_IU_C_SETPOINT, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 2, SIG_KNX_SM_IU_S_SETPOINT, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 5, SIG_KNX_SM_IU_S_AC_TEMP, -1, -1, false);
                if (knxTempSensor.enabled)
                {
                    mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 31, SIG_KNX_SM_IU_C_KNX_TEMP, -1, -1, false);
                }
            }
            if (unit.type == SMUnitType.IU)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 6, SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_IU, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 6, SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_IU, -1, -1, false);
            }
            else if (unit.type == SMUnitType.AHU)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 6, SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_AHU, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 6, SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_AHU, -1, -1, false);
            }
            if (unit.type == SMUnitType.IU)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 7, SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_IU, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 7, SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_IU, -1, -1, false);
            }
            else if (unit.type == SMUnitType.AHU)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 7, SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_AHU, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 7, SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_AHU, -1, -1, false);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 8, SIG_KNX_SM_IU_S_DISCH_CURRTEMP, -1, -1, false);
            }
            mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 9, SIG_KNX_SM_IU_S_ERROR_CODE, -1, -1, false);
            if (unit.type == SMUnitType.CHILLER)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 10, SIG_KNX_SM_IU_S_ERROR_CHILLERERROR, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 11, SIG_KNX_SM_IU_S_ERROR_CHILLERNUM, -1, -1, false);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 12, SIG_KNX_SM_IU_S_FILTER_SIGN, -1, -1, false);
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 13, SIG_KNX_SM_IU_C_FILTER_RESET, -1, -1, false);
            }
            mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 14, SIG_KNX_SM_IU_S_COMM_STATUS, -1, -1, false);
            mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 15, SIG_KNX_SM_IU_C_RC_DISABLED, -1, -1, false);
            mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 15, SIG_KNX_SM_IU_S_RC_DISABLED, -1, -1, false);
            if (unit.type == SMUnitType.IU)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 16, SIG_KNX_SM_IU_C_BUZZERSOUND, -1, -1, false);
            }
            mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 17, SIG_KNX_SM_IU_S_TYPE, -1, -1, false);
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 18, SIG_KNX_SM_IU_C_HW_ONOFF, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 18, SIG_KNX_SM_IU_S_HW_ONOFF, -1, -1, false);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 19, SIG_KNX_SM_IU_C_HW_MODE_HEHT, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 19, SIG_KNX_SM_IU_S_HW_MODE_HEHT, -1, -1, false);
            }
            if (unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 19, SIG_KNX_SM_IU_C_HW_MODE_EHS, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 19, SIG_KNX_SM_IU_S_HW_MODE_EHS, -1, -1, false);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 19, SIG_KNX_SM_IU_C_HW_ECOMODE, -1, -1, false);
                // The hot water mode statuses use 3, 4, 7 and 6, the numbers the KNX controls
                // carried in the same order.
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 19, SIG_KNX_SM_IU_S_HW_ECOMODE, -1, 3, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 19, SIG_KNX_SM_IU_C_HW_STANDBYMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 19, SIG_KNX_SM_IU_S_HW_STANDBYMODE, -1, 4, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 19, SIG_KNX_SM_IU_C_HW_POWERMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 19, SIG_KNX_SM_IU_S_HW_POWERMODE, -1, 7, true);
            }
            if (unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 19, SIG_KNX_SM_IU_C_HW_FORCEMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 19, SIG_KNX_SM_IU_S_HW_FORCEMODE, -1, 6, true);
            }
            if (unit.type == SMUnitType.HE)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 20, SIG_KNX_SM_IU_C_HW_SETPOINT_HE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 20, SIG_KNX_SM_IU_S_HW_SETPOINT_HE, -1, -1, false);
            }
            else if (unit.type == SMUnitType.HT)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 20, SIG_KNX_SM_IU_C_HW_SETPOINT_HT, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 20, SIG_KNX_SM_IU_S_HW_SETPOINT_HT, -1, -1, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 20, SIG_KNX_SM_IU_C_HW_SETPOINT_EHS, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 20, SIG_KNX_SM_IU_S_HW_SETPOINT_EHS, -1, -1, false);
            }
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 21, SIG_KNX_SM_IU_S_HW_CURRTEMP, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 22, SIG_KNX_SM_IU_S_WI_TEMP, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 23, SIG_KNX_SM_IU_S_WO_TEMP, -1, -1, false);
            }
            if (unit.type == SMUnitType.HE)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 24, SIG_KNX_SM_IU_C_WO_SETPOINT_HE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 24, SIG_KNX_SM_IU_S_WO_SETPOINT_HE, -1, -1, false);
            }
            else if (unit.type == SMUnitType.HT)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 24, SIG_KNX_SM_IU_C_WO_SETPOINT_HT, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 24, SIG_KNX_SM_IU_S_WO_SETPOINT_HT, -1, -1, false);
            }
            else if (unit.type == SMUnitType.EHS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 24, SIG_KNX_SM_IU_C_WO_SETPOINT_EHS, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 24, SIG_KNX_SM_IU_S_WO_SETPOINT_EHS, -1, -1, false);
            }
            else if (unit.type == SMUnitType.CHILLER)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 24, SIG_KNX_SM_IU_C_WO_SETPOINT_CHILLER, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 24, SIG_KNX_SM_IU_S_WO_SETPOINT_CHILLER, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 25, SIG_KNX_SM_IU_S_WO_SETPOINT_AVGTEMP, -1, -1, false);
            }
            if (unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
            {
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 26, SIG_KNX_SM_IU_C_VENT_ONOFF, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 26, SIG_KNX_SM_IU_S_VENT_ONOFF, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 27, SIG_KNX_SM_IU_C_VENT_OPMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 27, SIG_KNX_SM_IU_S_VENT_OPMODE, -1, 12, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 27, SIG_KNX_SM_IU_C_VENT_BYPASSMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 27, SIG_KNX_SM_IU_S_VENT_BYPASSMODE, -1, 3, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 27, SIG_KNX_SM_IU_C_VENT_HEATEXMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 27, SIG_KNX_SM_IU_S_VENT_HEATEXMODE, -1, 4, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 27, SIG_KNX_SM_IU_C_VENT_SLEEPMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 27, SIG_KNX_SM_IU_S_VENT_SLEEPMODE, -1, 7, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 27, SIG_KNX_SM_IU_C_VENT_AUTOMODE, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 27, SIG_KNX_SM_IU_S_VENT_AUTOMODE, -1, 6, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 28, SIG_KNX_SM_IU_C_VENT_FS_ENUM, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 28, SIG_KNX_SM_IU_S_VENT_FS_ENUM, -1, 13, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 28, SIG_KNX_SM_IU_C_VENT_FS_SCALING, -1, -1, false);
                // The vent scaling status uses remapping 15 (33, 67, 100 onto 2 to 4), against 14
                // on the KNX control.
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 28, SIG_KNX_SM_IU_S_VENT_FS_SCALING, -1, 15, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 28, SIG_KNX_SM_IU_C_VENT_FS_LOW, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 28, SIG_KNX_SM_IU_S_VENT_FS_LOW, -1, 3, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 28, SIG_KNX_SM_IU_C_VENT_FS_HIGH, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 28, SIG_KNX_SM_IU_S_VENT_FS_HIGH, -1, 4, true);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, false, 28, SIG_KNX_SM_IU_C_VENT_FS_TURBO, -1, -1, false);
                mExternal.CreateSMObject(idx++, idx, unit.idx, false, true, true, 28, SIG_KNX_SM_IU_S_VENT_FS_TURBO, -1, 7, true);
            }
        }

        private void CreateKNXSMObject(int idxUnit, int ouIndex, int idxSignal, int idxConfigOffset, bool isStatus, bool enabled, int updateGA, bool isVirtual, bool isGeneral, int conversionID = -1, bool conversionInverted = false)
        {
            // Status and control objects differ only in the five flags after the name. DPT, name,
            // allowed values and address come from the same helpers.
            if (isStatus)
            {
                // GetKNXAddressInOrder takes unit, signal, outdoor unit in that order. The other
                // helpers take unit, outdoor unit, signal.
                mInternal.CreateKNXObject(idxConfigOffset, idxConfigOffset, GetDPTString(idxUnit, ouIndex, idxSignal), GetSignalName(idxUnit, ouIndex, idxSignal),
                                        false, true, false, false, true, enabled, 3, 0, updateGA, GetKNXAddressInOrder(idxUnit, idxSignal, ouIndex), "", true,
                                        isVirtual, isGeneral, GetAllowedValues(idxUnit, ouIndex, idxSignal), conversionID, conversionInverted);
                return;
            }
            mInternal.CreateKNXObject(idxConfigOffset, idxConfigOffset, GetDPTString(idxUnit, ouIndex, idxSignal), GetSignalName(idxUnit, ouIndex, idxSignal),
                                    false, false, false, true, false, enabled, 3, 0, updateGA, GetKNXAddressInOrder(idxUnit, idxSignal, ouIndex), "", true,
                                    isVirtual, isGeneral, GetAllowedValues(idxUnit, ouIndex, idxSignal), conversionID, conversionInverted);
        }

        private string GetAllowedValues(int iuIndex, int ouIndex, int signalIndex)
        {
            // Broadcast signals have both indexes at -1. This branch comes first because their
            // constants overlap the unit ones at 12.
            if (iuIndex == -1 && ouIndex == -1)
            {
                switch (signalIndex)
                {
                    case SIG_KNX_SM_OU_ADDRESSING_ERROR:
                        return "0-OU Addressing OK; 1-Manual Addr in OU required";
                    case SIG_KNX_SM_ALL_ONOFF:
                    case SIG_KNX_SM_ALL_VENT_ONOFF:
                    case SIG_KNX_SM_ALL_HOTWATER_ONOFF:
                        return "0-Off, 1-On";
                    case SIG_KNX_SM_ALL_OPMODE_HVAC:
                        return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
                    case SIG_KNX_SM_ALL_OPMODE_1BYTE:
                        return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Cool Storage, 6-Heat Storage";
                    case SIG_KNX_SM_ALL_OPMODE_LEGACY:
                        return "0-Cool, 1-Heat, 2-Dry, 3-Fan, 4-Auto, 5-Cool Storage, 6-Heat Storage";
                    case SIG_KNX_SM_ALL_FANSPEED:
                        return "1-Low, 2-Mid, 3-High";
                    case SIG_KNX_SM_ALL_FANSPEED_AUTO:
                        return "1-Set auto fan; 0-Stop auto fan";
                    case SIG_KNX_SM_ALL_VANEPOSITION:
                        return "0-Swing Off, 1-Swing On";
                    case SIG_KNX_SM_ALL_SETPOINT:
                        return "Cool:18..30 ºC; Heat:16..30 ºC";
                    default:
                        return "";
                }
            }
            // Every outdoor-unit signal gets the error text, since the communication error is the
            // only signal created per outdoor unit.
            if (ouIndex != -1)
            {
                return "0-No error, 1-Error";
            }
            switch (signalIndex)
            {
                case SIG_KNX_SM_IU_C_ONOFF:
                case SIG_KNX_SM_IU_S_ONOFF:
                    return "0-Off, 1-On";
                case SIG_KNX_SM_IU_C_OPMODE_HVAC:
                case SIG_KNX_SM_IU_S_OPMODE_HVAC:
                    return "0-Auto, 1-Heat, 3-Cool, 9-Fan, 14-Dry";
                case SIG_KNX_SM_IU_C_OPMODE_1BYTE:
                case SIG_KNX_SM_IU_S_OPMODE_1BYTE:
                    return "0-Auto, 1-Heat, 2-Dry, 3-Fan, 4-Cool, 5-Cool Storage, 6-Heat Storage";
                case SIG_KNX_SM_IU_C_OPMODE_LEGACY:
                case SIG_KNX_SM_IU_S_OPMODE_LEGACY:
                    return "0-Cool, 1-Heat, 2-Dry, 3-Fan, 4-Auto, 5-Cool Storage, 6-Heat Storage";
                case SIG_KNX_SM_IU_C_MODE_COOLHEAT:
                case SIG_KNX_SM_IU_S_MODE_COOLHEAT:
                    return "0-Cool, 1-Heat";
                case SIG_KNX_SM_IU_C_MODEON_HEAT:
                    return "0%-Off, 1%-100%-On+Heat";
                case SIG_KNX_SM_IU_C_MODEON_COOL:
                    return "0%-Off, 1%-100%-On+Cool";
                case SIG_KNX_SM_IU_C_MODE_AUTO:
                    return "1-Set auto mode";
                case SIG_KNX_SM_IU_S_MODE_AUTO:
                    return "1-Auto mode active, 0-Auto mode not active";
                case SIG_KNX_SM_IU_C_MODE_HEAT:
                    return "1-Set heat mode";
                case SIG_KNX_SM_IU_S_MODE_HEAT:
                    return "1-Heat mode active, 0-Heat mode not active";
                case SIG_KNX_SM_IU_C_MODE_COOL:
                    return "1-Set cool mode";
                case SIG_KNX_SM_IU_S_MODE_COOL:
                    return "1-Cool mode active, 0-Cool mode not active";
                case SIG_KNX_SM_IU_C_MODE_FAN:
                    return "1-Set fan mode";
                case SIG_KNX_SM_IU_S_MODE_FAN:
                    return "1-Fan mode active, 0-Fan mode not active";
                case SIG_KNX_SM_IU_C_MODE_DRY:
                    return "1-Set dry mode";
                case SIG_KNX_SM_IU_S_MODE_DRY:
                    return "1-Dry mode active, 0-Dry mode not active";
                case SIG_KNX_SM_IU_C_MODE_COOLSTORAGE:
                    return "1-Set cool storage mode";
                case SIG_KNX_SM_IU_S_MODE_COOLSTORAGE:
                    return "1-Cool storage mode active, 0-Cool storage mode not active";
                case SIG_KNX_SM_IU_C_MODE_HEATSTORAGE:
                    return "1-Set heat storage mode";
                case SIG_KNX_SM_IU_S_MODE_HEATSTORAGE:
                    return "1-Heat storage mode active, 0-Heat storage mode not active";
                case SIG_KNX_SM_IU_C_FANSPEED_ENUM:
                case SIG_KNX_SM_IU_S_FANSPEED_ENUM:
                    return "1-Low, 2-Mid, 3-High";
                case SIG_KNX_SM_IU_C_FANSPEED_SCALE:
                    return "Thresholds (0..49%, 50..82%, 83..100%)";
                case SIG_KNX_SM_IU_S_FANSPEED_SCALE:
                    return "Thresholds (33%, 67%, 100%)";
                case SIG_KNX_SM_IU_C_FANSPEED_LOW:
                    return "1-Set fan speed low";
                case SIG_KNX_SM_IU_S_FANSPEED_LOW:
                    return "1-Speed low active, 0-Speed low not active";
                case SIG_KNX_SM_IU_C_FANSPEED_MID:
                    return "1-Set fan speed mid";
                case SIG_KNX_SM_IU_S_FANSPEED_MID:
                    return "1-Speed mid active, 0-Speed mid not active";
                case SIG_KNX_SM_IU_C_FANSPEED_HIGH:
                    return "1-Set fan speed high";
                case SIG_KNX_SM_IU_S_FANSPEED_HIGH:
                    return "1-Speed high active, 0-Speed high not active";
                case SIG_KNX_SM_IU_C_FANSPEED_MANAUTO:
                case SIG_KNX_SM_IU_S_FANSPEED_MANAUTO:
                    return "0-Manual; 1-Auto";
                case SIG_KNX_SM_IU_C_VANES_SWING:
                case SIG_KNX_SM_IU_S_VANES_SWING:
                    return "0-Swing Off, 1-Swing On ";
                case SIG_KNX_SM_IU_C_SETPOINT:
                case SIG_KNX_SM_IU_S_SETPOINT:
                    return "Cool:18..30 ºC; Heat:16..30 ºC";
                case SIG_KNX_SM_IU_S_AC_TEMP:
                    return "-41..100 ºC";
                case SIG_KNX_SM_IU_C_KNX_TEMP:
                    return "ºC";
                case SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_IU:
                case SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_IU:
                    return "8..18 ºC";
                case SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_AHU:
                case SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_AHU:
                    return "8..25 ºC";
                case SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_IU:
                case SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_IU:
                    return "30..43 ºC";
                case SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_AHU:
                case SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_AHU:
                    return "18..43 ºC";
                case SIG_KNX_SM_IU_S_DISCH_CURRTEMP:
                    return "ºC";
                case SIG_KNX_SM_IU_S_ERROR_CODE:
                    return "0-No Error, X-Error (100..999)";
                case SIG_KNX_SM_IU_S_ERROR_CHILLERERROR:
                    return "0-No error, X-Error (100 to 999)";
                case SIG_KNX_SM_IU_S_ERROR_CHILLERNUM:
                    return "bX: 1-Error in Unit X (b15..b0)";
                case SIG_KNX_SM_IU_S_FILTER_SIGN:
                    return "0-Normal, 1-Alarm";
                case SIG_KNX_SM_IU_C_FILTER_RESET:
                    return "0-No reset, 1-Reset";
                case SIG_KNX_SM_IU_S_COMM_STATUS:
                    return "b0-Exist, b1-Ready, b2-Data updated, b3-Type OK";
                case SIG_KNX_SM_IU_C_RC_DISABLED:
                case SIG_KNX_SM_IU_S_RC_DISABLED:
                    return "0-No disabled, 1-Disabled";
                case SIG_KNX_SM_IU_C_BUZZERSOUND:
                    return "0-Buzzer On, 1-Buzzer Off";
                case SIG_KNX_SM_IU_S_TYPE:
                    return "1-IU, 2-HE, 3-HT, 4-AHU, 5-ERV, 6-ERV+, 7-EHS, 8-CHILLER, 13:Not Defined";
                case SIG_KNX_SM_IU_C_HW_ONOFF:
                case SIG_KNX_SM_IU_S_HW_ONOFF:
                    return "0-Off, 1-On";
                case SIG_KNX_SM_IU_C_HW_MODE_HEHT:
                case SIG_KNX_SM_IU_S_HW_MODE_HEHT:
                    return "1-Eco; 2-Standby; 3-Power";
                case SIG_KNX_SM_IU_C_HW_MODE_EHS:
                case SIG_KNX_SM_IU_S_HW_MODE_EHS:
                    return "1-Eco; 2-Standby; 3-Power; 4-Force";
                case SIG_KNX_SM_IU_C_HW_ECOMODE:
                    return "1-Set eco mode";
                case SIG_KNX_SM_IU_S_HW_ECOMODE:
                    return "1-Eco mode active, 0-Eco mode not active";
                case SIG_KNX_SM_IU_C_HW_STANDBYMODE:
                    return "1-Set standby mode";
                case SIG_KNX_SM_IU_S_HW_STANDBYMODE:
                    return "1-Standby mode active, 0-Standby mode not active";
                case SIG_KNX_SM_IU_C_HW_POWERMODE:
                    return "1-Set power mode";
                case SIG_KNX_SM_IU_S_HW_POWERMODE:
                    return "1-Power mode active, 0-Power mode not active";
                case SIG_KNX_SM_IU_C_HW_FORCEMODE:
                    return "1-Set force mode";
                case SIG_KNX_SM_IU_S_HW_FORCEMODE:
                    return "1-Force mode active, 0-Force mode not active";
                case SIG_KNX_SM_IU_C_HW_SETPOINT_HE:
                case SIG_KNX_SM_IU_S_HW_SETPOINT_HE:
                    return "30..75 ºC";
                case SIG_KNX_SM_IU_C_HW_SETPOINT_HT:
                case SIG_KNX_SM_IU_S_HW_SETPOINT_HT:
                    return "35..75 ºC";
                case SIG_KNX_SM_IU_C_HW_SETPOINT_EHS:
                case SIG_KNX_SM_IU_S_HW_SETPOINT_EHS:
                    return "30..70ºC";
                case SIG_KNX_SM_IU_S_HW_CURRTEMP:
                case SIG_KNX_SM_IU_S_WI_TEMP:
                case SIG_KNX_SM_IU_S_WO_TEMP:
                    return "ºC";
                case SIG_KNX_SM_IU_C_WO_SETPOINT_HE:
                case SIG_KNX_SM_IU_S_WO_SETPOINT_HE:
                    return "Cool (5..25 ºC) Heat(15..50 ºC)";
                case SIG_KNX_SM_IU_C_WO_SETPOINT_HT:
                case SIG_KNX_SM_IU_S_WO_SETPOINT_HT:
                    return "25..80 ºC";
                case SIG_KNX_SM_IU_C_WO_SETPOINT_EHS:
                case SIG_KNX_SM_IU_S_WO_SETPOINT_EHS:
                    return "Cool(5..25 ºC) Heat(15..55ºC) ";
                case SIG_KNX_SM_IU_C_WO_SETPOINT_CHILLER:
                case SIG_KNX_SM_IU_S_WO_SETPOINT_CHILLER:
                    return "CHILLER-Cool/Cool Storage (-10..25ºC) CHILLER-Heat/Hot Water (25..55ºC)";
                case SIG_KNX_SM_IU_S_WO_SETPOINT_AVGTEMP:
                    return "ºC";
                case SIG_KNX_SM_IU_C_VENT_ONOFF:
                case SIG_KNX_SM_IU_S_VENT_ONOFF:
                    return "0-Off, 1-On";
                case SIG_KNX_SM_IU_C_VENT_OPMODE:
                case SIG_KNX_SM_IU_S_VENT_OPMODE:
                    return "1-Bypass, 2-HeatEx, 3-Sleep, 4-Auto";
                case SIG_KNX_SM_IU_C_VENT_BYPASSMODE:
                    return "1-Set Vent. Bypass mode";
                case SIG_KNX_SM_IU_S_VENT_BYPASSMODE:
                    return "1-Vent. Bypass mode active, 0-Vent. Bypass mode not active";
                case SIG_KNX_SM_IU_C_VENT_HEATEXMODE:
                    return "1-Set Vent. HeatEx mode";
                case SIG_KNX_SM_IU_S_VENT_HEATEXMODE:
                    return "1-Vent. HeatEx mode active, 0-Vent. HeatEx mode not active";
                case SIG_KNX_SM_IU_C_VENT_SLEEPMODE:
                    return "1-Set Vent. Sleep mode";
                case SIG_KNX_SM_IU_S_VENT_SLEEPMODE:
                    return "1-Vent. Sleep mode active, 0-Vent. Sleep mode not active";
                case SIG_KNX_SM_IU_C_VENT_AUTOMODE:
                    return "1-Set Vent. Auto mode";
                case SIG_KNX_SM_IU_S_VENT_AUTOMODE:
                    return "1-Vent. Auto mode active, 0-Vent. Auto mode not active";
                case SIG_KNX_SM_IU_C_VENT_FS_ENUM:
                case SIG_KNX_SM_IU_S_VENT_FS_ENUM:
                    return "1-Low, 2-High, 3-Turbo";
                case SIG_KNX_SM_IU_C_VENT_FS_SCALING:
                    return "Thresholds (0..49%, 50..82%, 83..100%)";
                case SIG_KNX_SM_IU_S_VENT_FS_SCALING:
                    return "Thresholds (33%, 67%, 100%)";
                case SIG_KNX_SM_IU_C_VENT_FS_LOW:
                    return "1-Set Vent. Fan speed low";
                case SIG_KNX_SM_IU_S_VENT_FS_LOW:
                    return "1-Vent. Fan speed low active, 0-Vent. Fan speed low not active";
                case SIG_KNX_SM_IU_C_VENT_FS_HIGH:
                    return "1-Set Vent. Fan speed high";
                case SIG_KNX_SM_IU_S_VENT_FS_HIGH:
                    return "1-Vent. Fan speed high active, 0-Vent. Fan speed high not active";
                case SIG_KNX_SM_IU_C_VENT_FS_TURBO:
                    return "1-Set Vent. Fan speed turbo";
                case SIG_KNX_SM_IU_S_VENT_FS_TURBO:
                    return "1-Vent. Fan speed turbo active, 0-Vent. Fan speed turbo not active";
                default:
                    return "";
            }
        }

        /// <summary>
        /// An override from defaultGAList takes precedence. Without one, the computed default is
        /// used.
        /// </summary>
        private string GetKNXAddressInOrder(int iuIndex, int signalIdx, int ouIndex = -1)
        {
            // All three keys must match, so an override for one unit's signal is not applied to
            // the same signal of another unit.
            int idxFound = defaultGAList.FindIndex(x => x.IU == iuIndex && x.OU == ouIndex && x.signalIdx == signalIdx);
            if (idxFound != -1)
            {
                return defaultGAList[idxFound].groupAddress;
            }
            return GetDefaultGAValue(iuIndex, ouIndex, signalIdx);
        }

        private string GetSignalName(int iuIndex, int ouIndex, int signalSpecIndex)
        {
            // Unit signals are looked up first, by constant. An unknown constant gives an empty
            // name.
            if (iuIndex != -1)
            {
                switch (signalSpecIndex)
                {
                    case SIG_KNX_SM_OU_COMM_ERROR: return "Status_OU{0}_Communication Error OU";
                    case SIG_KNX_SM_IU_C_ONOFF: return "Control_On/Off";
                    case SIG_KNX_SM_IU_S_ONOFF: return "Status_On/Off";
                    case SIG_KNX_SM_IU_C_OPMODE_HVAC: return "Control_Operation mode";
                    case SIG_KNX_SM_IU_S_OPMODE_HVAC: return "Status_Operation mode";
                    case SIG_KNX_SM_IU_C_OPMODE_1BYTE: return "Control_Operation mode";
                    case SIG_KNX_SM_IU_S_OPMODE_1BYTE: return "Status_Operation mode";
                    case SIG_KNX_SM_IU_C_OPMODE_LEGACY: return "Control_Operation mode";
                    case SIG_KNX_SM_IU_S_OPMODE_LEGACY: return "Status_Operation mode";
                    case SIG_KNX_SM_IU_C_MODE_COOLHEAT: return "Control_Mode Cool/Heat";
                    case SIG_KNX_SM_IU_S_MODE_COOLHEAT: return "Status_Mode Cool/Heat";
                    case SIG_KNX_SM_IU_C_MODEON_HEAT: return "Control_Heat mode&ON";
                    case SIG_KNX_SM_IU_C_MODEON_COOL: return "Control_Cool mode&ON";
                    case SIG_KNX_SM_IU_C_MODE_AUTO: return "Control_Auto mode";
                    case SIG_KNX_SM_IU_S_MODE_AUTO: return "Status_Auto mode";
                    case SIG_KNX_SM_IU_C_MODE_HEAT: return "Control_Heat mode";
                    case SIG_KNX_SM_IU_S_MODE_HEAT: return "Status_Heat mode";
                    case SIG_KNX_SM_IU_C_MODE_COOL: return "Control_Cool mode";
                    case SIG_KNX_SM_IU_S_MODE_COOL: return "Status_Cool mode";
                    case SIG_KNX_SM_IU_C_MODE_FAN: return "Control_Fan mode";
                    case SIG_KNX_SM_IU_S_MODE_FAN: return "Status_Fan mode";
                    case SIG_KNX_SM_IU_C_MODE_DRY: return "Control_Dry mode";
                    case SIG_KNX_SM_IU_S_MODE_DRY: return "Status_Dry mode";
                    case SIG_KNX_SM_IU_C_MODE_COOLSTORAGE: return "Control_Cool storage mode";
                    case SIG_KNX_SM_IU_S_MODE_COOLSTORAGE: return "Status_Cool storage mode";
                    case SIG_KNX_SM_IU_C_MODE_HEATSTORAGE: return "Control_Heat storage mode";
                    case SIG_KNX_SM_IU_S_MODE_HEATSTORAGE: return "Status_Heat storage mode";
                    case SIG_KNX_SM_IU_C_FANSPEED_ENUM: return "Control_Fan speed enumerated";
                    case SIG_KNX_SM_IU_S_FANSPEED_ENUM: return "Status_Fan speed enumerated";
                    case SIG_KNX_SM_IU_C_FANSPEED_SCALE: return "Control_Fan speed scaling";
                    case SIG_KNX_SM_IU_S_FANSPEED_SCALE: return "Status_Fan speed scaling";
                    case SIG_KNX_SM_IU_C_FANSPEED_LOW: return "Control_Fan speed low";
                    case SIG_KNX_SM_IU_S_FANSPEED_LOW: return "Status_Fan speed low";
                    case SIG_KNX_SM_IU_C_FANSPEED_MID: return "Control_Fan speed mid";
                    case SIG_KNX_SM_IU_S_FANSPEED_MID: return "Status_Fan speed mid";
                    case SIG_KNX_SM_IU_C_FANSPEED_HIGH: return "Control_Fan speed high";
                    case SIG_KNX_SM_IU_S_FANSPEED_HIGH: return "Status_Fan speed high";
                    case SIG_KNX_SM_IU_C_FANSPEED_MANAUTO: return "Control_Fan speed Man/Auto";
                    case SIG_KNX_SM_IU_S_FANSPEED_MANAUTO: return "Status_Fan speed Man/Auto";
                    case SIG_KNX_SM_IU_C_VANES_SWING: return "Control_Vane position swing";
                    case SIG_KNX_SM_IU_S_VANES_SWING: return "Status_Vane position swing";
                    case SIG_KNX_SM_IU_C_SETPOINT: return "Control_Temperature Setpoint (ºC)";
                    case SIG_KNX_SM_IU_S_SETPOINT: return "Status_Temperature Setpoint (ºC)";
                    case SIG_KNX_SM_IU_S_AC_TEMP: return "Status_AC Ambient Temperature (ºC)";
                    case SIG_KNX_SM_IU_C_KNX_TEMP: return "Control_KNX ambient Temperature (ºC)";
                    case SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_IU: return "Control_Disch.Setpoint Cool IU";
                    case SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_IU: return "Status_Disch.Setpoint Cool IU";
                    case SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_AHU: return "Control_Disch.Setpoint Cool AHU";
                    case SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_AHU: return "Status_Disch.Setpoint Cool AHU";
                    case SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_IU: return "Control_Disch.Setpoint Heat IU";
                    case SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_IU: return "Status_Disch.Setpoint Heat IU";
                    case SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_AHU: return "Control_Disch.Setpoint Heat AHU";
                    case SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_AHU: return "Status_Disch.Setpoint Heat AHU";
                    case SIG_KNX_SM_IU_S_DISCH_CURRTEMP: return "Status_Disch. Current Temp. ";
                    case SIG_KNX_SM_IU_S_ERROR_CODE: return "Status_Unit error code";
                    case SIG_KNX_SM_IU_S_ERROR_CHILLERERROR: return "Status_Error slave chiller unit";
                    case SIG_KNX_SM_IU_S_ERROR_CHILLERNUM: return "Status_Slave chiller in error";
                    case SIG_KNX_SM_IU_S_FILTER_SIGN: return "Status_FilterSign";
                    case SIG_KNX_SM_IU_C_FILTER_RESET: return "Control_FilterReset";
                    case SIG_KNX_SM_IU_S_COMM_STATUS: return "Status_Communication status";
                    case SIG_KNX_SM_IU_C_RC_DISABLED: return "Control_Remote controll disablement";
                    case SIG_KNX_SM_IU_S_RC_DISABLED: return "Status_Remote controll disablement";
                    case SIG_KNX_SM_IU_C_BUZZERSOUND: return "Control_Buzzer Sound";
                    case SIG_KNX_SM_IU_S_TYPE: return "Status_Unit type";
                    case SIG_KNX_SM_IU_C_HW_ONOFF: return "Control_HotWater On/Off";
                    case SIG_KNX_SM_IU_S_HW_ONOFF: return "Status_HotWater On/Off";
                    case SIG_KNX_SM_IU_C_HW_MODE_HEHT: return "Control_HotWater Mode HE/HT";
                    case SIG_KNX_SM_IU_S_HW_MODE_HEHT: return "Status_HotWater Mode HE/HT";
                    case SIG_KNX_SM_IU_C_HW_MODE_EHS: return "Control_HotWater Mode EHS";
                    case SIG_KNX_SM_IU_S_HW_MODE_EHS: return "Status_HotWater Mode EHS";
                    case SIG_KNX_SM_IU_C_HW_ECOMODE: return "Control_HotWater Eco Mode";
                    case SIG_KNX_SM_IU_S_HW_ECOMODE: return "Status_HotWater Eco Mode";
                    case SIG_KNX_SM_IU_C_HW_STANDBYMODE: return "Control_HotWater Standby Mode";
                    case SIG_KNX_SM_IU_S_HW_STANDBYMODE: return "Status_HotWater Standby Mode";
                    case SIG_KNX_SM_IU_C_HW_POWERMODE: return "Control_HotWater Power Mode";
                    case SIG_KNX_SM_IU_S_HW_POWERMODE: return "Status_HotWater Power Mode";
                    case SIG_KNX_SM_IU_C_HW_FORCEMODE: return "Control_HotWater Force Mode";
                    case SIG_KNX_SM_IU_S_HW_FORCEMODE: return "Status_HotWater Force Mode";
                    case SIG_KNX_SM_IU_C_HW_SETPOINT_HE: return "Control_HotWater Setpoint HE";
                    case SIG_KNX_SM_IU_S_HW_SETPOINT_HE: return "Status_HotWater Setpoint HE";
                    case SIG_KNX_SM_IU_C_HW_SETPOINT_HT: return "Control_HotWater Setpoint HT";
                    case SIG_KNX_SM_IU_S_HW_SETPOINT_HT: return "Status_HotWater Setpoint HT";
                    case SIG_KNX_SM_IU_C_HW_SETPOINT_EHS: return "Control_HotWater Setpoint EHS";
                    case SIG_KNX_SM_IU_S_HW_SETPOINT_EHS: return "Status_HotWater Setpoint EHS";
                    case SIG_KNX_SM_IU_S_HW_CURRTEMP: return "Status_HotWater Current Temperature";
                    case SIG_KNX_SM_IU_S_WI_TEMP: return "Status_WaterIn Temperature";
                    case SIG_KNX_SM_IU_S_WO_TEMP: return "Status_WaterOut Temperature";
                    case SIG_KNX_SM_IU_C_WO_SETPOINT_HE: return "Control_WaterOut Setpoint HE";
                    case SIG_KNX_SM_IU_S_WO_SETPOINT_HE: return "Status_WaterOut Setpoint HE";
                    case SIG_KNX_SM_IU_C_WO_SETPOINT_HT: return "Control_WaterOut Setpoint HT";
                    case SIG_KNX_SM_IU_S_WO_SETPOINT_HT: return "Status_WaterOut Setpoint HT";
                    case SIG_KNX_SM_IU_C_WO_SETPOINT_EHS: return "Control_WaterOut Setpoint EHS";
                    case SIG_KNX_SM_IU_S_WO_SETPOINT_EHS: return "Status_WaterOut Setpoint EHS";
                    case SIG_KNX_SM_IU_C_WO_SETPOINT_CHILLER: return "Control_WaterOut Setpoint CHILLER";
                    case SIG_KNX_SM_IU_S_WO_SETPOINT_CHILLER: return "Status_WaterOut Setpoint CHILLER";
                    case SIG_KNX_SM_IU_S_WO_SETPOINT_AVGTEMP: return "Status_Water Out Average Temp.";
                    case SIG_KNX_SM_IU_C_VENT_ONOFF: return "Control_Vent. On/Off";
                    case SIG_KNX_SM_IU_S_VENT_ONOFF: return "Status_Vent. On/Off";
                    case SIG_KNX_SM_IU_C_VENT_OPMODE: return "Control_Vent. Operation mode";
                    case SIG_KNX_SM_IU_S_VENT_OPMODE: return "Status_Vent. Operation mode";
                    case SIG_KNX_SM_IU_C_VENT_BYPASSMODE: return "Control_Vent. Bypass mode";
                    case SIG_KNX_SM_IU_S_VENT_BYPASSMODE: return "Status_Vent. Bypass mode";
                    case SIG_KNX_SM_IU_C_VENT_HEATEXMODE: return "Control_Vent. HeatEx mode";
                    case SIG_KNX_SM_IU_S_VENT_HEATEXMODE: return "Status_Vent. HeatEx mode";
                    case SIG_KNX_SM_IU_C_VENT_SLEEPMODE: return "Control_Vent. Sleep mode";
                    case SIG_KNX_SM_IU_S_VENT_SLEEPMODE: return "Status_Vent. Sleep mode";
                    case SIG_KNX_SM_IU_C_VENT_AUTOMODE: return "Control_Vent. Auto mode";
                    case SIG_KNX_SM_IU_S_VENT_AUTOMODE: return "Status_Vent. Auto mode";
                    case SIG_KNX_SM_IU_C_VENT_FS_ENUM: return "Control_Vent. Fan speed enumerated";
                    case SIG_KNX_SM_IU_S_VENT_FS_ENUM: return "Status_Vent. Fan speed enumerated";
                    case SIG_KNX_SM_IU_C_VENT_FS_SCALING: return "Control_Vent. Fan speed scaling";
                    case SIG_KNX_SM_IU_S_VENT_FS_SCALING: return "Status_Vent. Fan speed scaling";
                    case SIG_KNX_SM_IU_C_VENT_FS_LOW: return "Control_Vent. fan speed low";
                    case SIG_KNX_SM_IU_S_VENT_FS_LOW: return "Status_Vent. fan speed low";
                    case SIG_KNX_SM_IU_C_VENT_FS_HIGH: return "Control_Vent. fan speed high";
                    case SIG_KNX_SM_IU_S_VENT_FS_HIGH: return "Status_Vent. fan speed high";
                    case SIG_KNX_SM_IU_C_VENT_FS_TURBO: return "Control_Vent. fan speed turbo";
                    case SIG_KNX_SM_IU_S_VENT_FS_TURBO: return "Status_Vent. fan speed turbo";
                    default: return "";
                }
            }
            if (ouIndex != -1)
            {
                if (signalSpecIndex == SIG_KNX_SM_OU_COMM_ERROR)
                {
                    // Example: outdoor unit 2 gives "Status_OU2_Communication Error OU".
                    return "Status_OU" + ouIndex.ToString() + "_Communication Error OU";
                }
                return "";
            }
            switch (signalSpecIndex)
            {
                case SIG_KNX_SM_OU_ADDRESSING_ERROR: return "Status_OU Addressing Error";
                case SIG_KNX_SM_ALL_ONOFF: return "On/Off (all units)";
                case SIG_KNX_SM_ALL_OPMODE_HVAC: return "Operating Mode (all units)";
                case SIG_KNX_SM_ALL_OPMODE_1BYTE: return "Operating Mode (all units)";
                case SIG_KNX_SM_ALL_OPMODE_LEGACY: return "Operating Mode (all units)";
                case SIG_KNX_SM_ALL_FANSPEED: return "Fan Speed (all units)";
                case SIG_KNX_SM_ALL_FANSPEED_AUTO: return "Fan Speed AUTO (all units)";
                case SIG_KNX_SM_ALL_VANEPOSITION: return "Vane position swing (all units)";
                case SIG_KNX_SM_ALL_SETPOINT: return "Temperature Setpoint (ºC) (all units)";
                case SIG_KNX_SM_ALL_VENT_ONOFF: return "Vent. On/Off (all units)";
                case SIG_KNX_SM_ALL_HOTWATER_ONOFF: return "Hot Water On/Off (all units)";
                default: return "";
            }
        }

        /// <summary>
        /// Signals are rebuilt for projects with no version and for projects saved by an older
        /// build.
        /// </summary>
        public override bool NeedRecreateSignals(Version projVersion)
        {
            if (projVersion == new Version("0.0.0.0") || projVersion < new Version(Application.ProductVersion))
            {
                return true;
            }
            return false;
        }

        public override void RecreateSignals(Version projVersion)
        {
            // Conversions are rebuilt first, so the numbers passed during signal creation name the
            // intended operations.
            InitializeConversions();
            // Snapshots are taken before InitializeUnitsConfig clears both lists.
            List<KNXComObject> userKNXObjects = mInternal._knxObjects.ToList();
            List<SMObject> userSMObjects = mExternal._smObjects.ToList();
            InitializeUnitsConfig();
            RestoreUserConfig(userKNXObjects, userSMObjects);
        }

        /// <summary>
        /// Copies the user's flags and addresses onto matching new objects. The two old lists must
        /// be index-aligned, and signals that no longer exist are dropped.
        /// </summary>
        private void RestoreUserConfig(List<KNXComObject> _userKNXObjects, List<SMObject> _userSMObjects)
        {
            // The loop is bounded by the KNX snapshot, and _userSMObjects[i] is read with the same
            // i, so both snapshots must have equal length.
            for (int i = 0; i < _userKNXObjects.Count; i++)
            {
                // Matching uses only SM fields: unit, outdoor unit, signal spec and signal index.
                int idxFound = mExternal._smObjects.FindIndex(x => x.unitID == _userSMObjects[i].unitID && x.OUid == _userSMObjects[i].OUid
                                                                    && x.signalSpecIndex == _userSMObjects[i].signalSpecIndex && x.signalIndex == _userSMObjects[i].signalIndex);
                if (idxFound != -1)
                {
                    // idxFound is a position in the new SM list used on the new KNX list, which
                    // works because both were rebuilt aligned.
                    KNXComObject restoredObject = mInternal._knxObjects[idxFound];
                    // Only the enable flag, addresses and the Ri, U and T flags carry over. Name,
                    // DPT, allowed values and conversion come from the new object, and the SM half
                    // of the pair is not touched.
                    restoredObject.commEnabled = _userKNXObjects[i].commEnabled;
                    restoredObject.sendingAddress = _userKNXObjects[i].sendingAddress;
                    restoredObject.listeningAddresses = _userKNXObjects[i].listeningAddresses;
                    restoredObject.Ri = _userKNXObjects[i].Ri;
                    restoredObject.U = _userKNXObjects[i].U;
                    restoredObject.T = _userKNXObjects[i].T;
                    mInternal._knxObjects[idxFound] = restoredObject;
                }
            }
        }

        /// <summary>
        /// Operation and remapping tables are indexed by position, so the IDs passed to
        /// CreateKNXSMObject rely on this exact order.
        /// </summary>
        private void InitializeConversions()
        {
            // Both tables are cleared, so any existing operations or filters are replaced. This
            // method adds operations only, so mFilters stays empty.
            mOperations.Clear();
            mFilters.Clear();
            // Each operation's id equals its list position and its first value, so conversion n
            // given to CreateKNXSMObject names operation n, built with n as in remapping n.
            mOperations.Add(JalvirixConversion.CreateConversion(0, ConversionType.LUT_REMAP, 0f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(1, ConversionType.LUT_REMAP, 1f, 4f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(2, ConversionType.LUT_REMAP, 2f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(3, ConversionType.LUT_REMAP, 3f, 4f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(4, ConversionType.LUT_REMAP, 4f, 4f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(5, ConversionType.LUT_REMAP, 5f, 4f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(6, ConversionType.LUT_REMAP, 6f, 4f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(7, ConversionType.LUT_REMAP, 7f, 4f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(8, ConversionType.LUT_REMAP, 8f, 4f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(9, ConversionType.LUT_REMAP, 9f, 4f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(10, ConversionType.LUT_REMAP, 10f, 1f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(11, ConversionType.LUT_REMAP, 11f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(12, ConversionType.LUT_REMAP, 12f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(13, ConversionType.LUT_REMAP, 13f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(14, ConversionType.LUT_REMAP, 14f, 1f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(15, ConversionType.LUT_REMAP, 15f, 0f, 0f, 0f));
            mOperations.Add(JalvirixConversion.CreateConversion(16, ConversionType.LUT_REMAP, 16f, 0f, 0f, 0f));

            mRemappings.Clear();
            // Remapping 0 takes 20.105 values 0, 1, 3, 9 and 14 to 0, 1, 4, 3 and 2. 3 (Cool)
            // becomes 4 and 14 (Dry) becomes 2, the codes of the 1-byte list.
            mRemappings.Add(JalvirixConversion.CreateRemapping(0, 5, 0f, 0f, new float[] { 0f, 1f, 3f, 9f, 14f }, new float[] { 0f, 1f, 4f, 3f, 2f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(1, 2, 0f, 0f, new float[] { 1f, 0f }, new float[] { 0f, 1f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(2, 2, 0f, 0f, new float[] { 0f, 0f }, new float[] { 1f, 1f }));
            // Entries 3 to 9 each map the single input 1 to one code, and bit signals of several
            // families share them.
            mRemappings.Add(JalvirixConversion.CreateRemapping(3, 1, 0f, 0f, new float[] { 1f }, new float[] { 0f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(4, 1, 0f, 0f, new float[] { 1f }, new float[] { 1f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(5, 1, 0f, 0f, new float[] { 1f }, new float[] { 4f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(6, 1, 0f, 0f, new float[] { 1f }, new float[] { 3f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(7, 1, 0f, 0f, new float[] { 1f }, new float[] { 2f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(8, 1, 0f, 0f, new float[] { 1f }, new float[] { 5f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(9, 1, 0f, 0f, new float[] { 1f }, new float[] { 6f }));
            // The scaling remap turns percentages into speeds 1..3. The two entries differ only in
            // their thresholds.
            mRemappings.Add(JalvirixConversion.CreateRemapping(10, 3, 0f, 0f, new float[] { 48f, 82f, 100f }, new float[] { 1f, 2f, 3f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(11, 3, 0f, 0f, new float[] { 33f, 67f, 100f }, new float[] { 1f, 2f, 3f }));
            // Remapping 12 shifts the vent modes 1 to 4 down to 0 to 3.
            mRemappings.Add(JalvirixConversion.CreateRemapping(12, 4, 0f, 0f, new float[] { 1f, 2f, 3f, 4f }, new float[] { 0f, 1f, 2f, 3f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(13, 3, 0f, 0f, new float[] { 1f, 2f, 3f }, new float[] { 0f, 1f, 2f }));
            // 14 and 15 are the vent scaling remappings, both with outputs 2 to 4.
            mRemappings.Add(JalvirixConversion.CreateRemapping(14, 3, 0f, 0f, new float[] { 49f, 82f, 100f }, new float[] { 2f, 3f, 4f }));
            mRemappings.Add(JalvirixConversion.CreateRemapping(15, 3, 0f, 0f, new float[] { 33f, 67f, 100f }, new float[] { 2f, 3f, 4f }));
            // Remapping 16 reorders legacy modes: 0 and 4 swap, while 1 to 3, 5 and 6 keep their
            // values.
            mRemappings.Add(JalvirixConversion.CreateRemapping(16, 7, 0f, 0f, new float[] { 0f, 1f, 2f, 3f, 4f, 5f, 6f }, new float[] { 4f, 1f, 2f, 3f, 0f, 5f, 6f }));
        }

        private string GetDPTString(int iuIndex, int ouIndex, int signalSpecIndex)
        {
            if (iuIndex == -1 && ouIndex == -1)
            {
                switch (signalSpecIndex)
                {
                    case SIG_KNX_SM_OU_ADDRESSING_ERROR:
                        return "1.005: alarm";
                    case SIG_KNX_SM_ALL_OPMODE_HVAC:
                        return "20.105: HVAC ContrMode";
                    case SIG_KNX_SM_ALL_OPMODE_1BYTE:
                    case SIG_KNX_SM_ALL_OPMODE_LEGACY:
                    case SIG_KNX_SM_ALL_FANSPEED:
                        return "5.x";
                    case SIG_KNX_SM_ALL_SETPOINT:
                        return "9.001: temperature (C)";
                    // Broadcast signals not listed, such as on/off, auto fan, vane and the two
                    // on/off switches, fall to 1.001.
                    default:
                        return "1.001: switch";
                }
            }
            if (ouIndex != -1)
            {
                // Every outdoor-unit signal is typed as an alarm.
                return "1.005: alarm";
            }
            switch (signalSpecIndex)
            {
                case SIG_KNX_SM_IU_C_OPMODE_HVAC:
                case SIG_KNX_SM_IU_S_OPMODE_HVAC:
                    return "20.105: HVAC ContrMode";
                case SIG_KNX_SM_IU_C_OPMODE_1BYTE:
                case SIG_KNX_SM_IU_S_OPMODE_1BYTE:
                case SIG_KNX_SM_IU_C_OPMODE_LEGACY:
                case SIG_KNX_SM_IU_S_OPMODE_LEGACY:
                case SIG_KNX_SM_IU_S_COMM_STATUS:
                case SIG_KNX_SM_IU_S_TYPE:
                case SIG_KNX_SM_IU_C_HW_MODE_HEHT:
                case SIG_KNX_SM_IU_S_HW_MODE_HEHT:
                case SIG_KNX_SM_IU_C_HW_MODE_EHS:
                case SIG_KNX_SM_IU_S_HW_MODE_EHS:
                case SIG_KNX_SM_IU_C_VENT_OPMODE:
                case SIG_KNX_SM_IU_S_VENT_OPMODE:
                case SIG_KNX_SM_IU_C_VENT_FS_ENUM:
                case SIG_KNX_SM_IU_S_VENT_FS_ENUM:
                    return "5.x";
                case SIG_KNX_SM_IU_C_MODE_COOLHEAT:
                case SIG_KNX_SM_IU_S_MODE_COOLHEAT:
                    return "1.100: cooling/heating";
                case SIG_KNX_SM_IU_C_MODEON_HEAT:
                case SIG_KNX_SM_IU_C_MODEON_COOL:
                case SIG_KNX_SM_IU_C_FANSPEED_SCALE:
                case SIG_KNX_SM_IU_S_FANSPEED_SCALE:
                case SIG_KNX_SM_IU_C_VENT_FS_SCALING:
                case SIG_KNX_SM_IU_S_VENT_FS_SCALING:
                    return "5.001: percentage (0..100%)";
                case SIG_KNX_SM_IU_C_FANSPEED_ENUM:
                case SIG_KNX_SM_IU_S_FANSPEED_ENUM:
                    return "5.010: counter pulses (0..255)";
                case SIG_KNX_SM_IU_C_SETPOINT:
                case SIG_KNX_SM_IU_S_SETPOINT:
                case SIG_KNX_SM_IU_S_AC_TEMP:
                case SIG_KNX_SM_IU_C_KNX_TEMP:
                case SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_IU:
                case SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_IU:
                case SIG_KNX_SM_IU_C_DISCH_SETPOINT_COOL_AHU:
                case SIG_KNX_SM_IU_S_DISCH_SETPOINT_COOL_AHU:
                case SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_IU:
                case SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_IU:
                case SIG_KNX_SM_IU_C_DISCH_SETPOINT_HEAT_AHU:
                case SIG_KNX_SM_IU_S_DISCH_SETPOINT_HEAT_AHU:
                case SIG_KNX_SM_IU_S_DISCH_CURRTEMP:
                case SIG_KNX_SM_IU_C_HW_SETPOINT_HE:
                case SIG_KNX_SM_IU_S_HW_SETPOINT_HE:
                case SIG_KNX_SM_IU_C_HW_SETPOINT_HT:
                case SIG_KNX_SM_IU_S_HW_SETPOINT_HT:
                case SIG_KNX_SM_IU_C_HW_SETPOINT_EHS:
                case SIG_KNX_SM_IU_S_HW_SETPOINT_EHS:
                case SIG_KNX_SM_IU_S_HW_CURRTEMP:
                case SIG_KNX_SM_IU_S_WI_TEMP:
                case SIG_KNX_SM_IU_S_WO_TEMP:
                case SIG_KNX_SM_IU_C_WO_SETPOINT_HE:
                case SIG_KNX_SM_IU_S_WO_SETPOINT_HE:
                case SIG_KNX_SM_IU_C_WO_SETPOINT_HT:
                case SIG_KNX_SM_IU_S_WO_SETPOINT_HT:
                case SIG_KNX_SM_IU_C_WO_SETPOINT_EHS:
                case SIG_KNX_SM_IU_S_WO_SETPOINT_EHS:
                case SIG_KNX_SM_IU_C_WO_SETPOINT_CHILLER:
                case SIG_KNX_SM_IU_S_WO_SETPOINT_CHILLER:
                case SIG_KNX_SM_IU_S_WO_SETPOINT_AVGTEMP:
                    return "9.001: temperature (C)";
                case SIG_KNX_SM_IU_S_ERROR_CODE:
                case SIG_KNX_SM_IU_S_ERROR_CHILLERERROR:
                case SIG_KNX_SM_IU_S_ERROR_CHILLERNUM:
                    return "8.x";
                case SIG_KNX_SM_IU_S_FILTER_SIGN:
                    return "1.005: alarm";
                case SIG_KNX_SM_IU_C_FILTER_RESET:
                    return "1.015: reset";
                case SIG_KNX_SM_IU_C_RC_DISABLED:
                case SIG_KNX_SM_IU_S_RC_DISABLED:
                    return "1.002: boolean";
                case SIG_KNX_SM_IU_C_ONOFF:
                case SIG_KNX_SM_IU_S_ONOFF:
                case SIG_KNX_SM_IU_C_MODE_AUTO:
                case SIG_KNX_SM_IU_S_MODE_AUTO:
                case SIG_KNX_SM_IU_C_MODE_HEAT:
                case SIG_KNX_SM_IU_S_MODE_HEAT:
                case SIG_KNX_SM_IU_C_MODE_COOL:
                case SIG_KNX_SM_IU_S_MODE_COOL:
                case SIG_KNX_SM_IU_C_MODE_FAN:
                case SIG_KNX_SM_IU_S_MODE_FAN:
                case SIG_KNX_SM_IU_C_MODE_DRY:
                case SIG_KNX_SM_IU_S_MODE_DRY:
                case SIG_KNX_SM_IU_C_MODE_COOLSTORAGE:
                case SIG_KNX_SM_IU_S_MODE_COOLSTORAGE:
                case SIG_KNX_SM_IU_C_MODE_HEATSTORAGE:
                case SIG_KNX_SM_IU_S_MODE_HEATSTORAGE:
                case SIG_KNX_SM_IU_C_FANSPEED_LOW:
                case SIG_KNX_SM_IU_S_FANSPEED_LOW:
                case SIG_KNX_SM_IU_C_FANSPEED_MID:
                case SIG_KNX_SM_IU_S_FANSPEED_MID:
                case SIG_KNX_SM_IU_C_FANSPEED_HIGH:
                case SIG_KNX_SM_IU_S_FANSPEED_HIGH:
                case SIG_KNX_SM_IU_C_FANSPEED_MANAUTO:
                case SIG_KNX_SM_IU_S_FANSPEED_MANAUTO:
                case SIG_KNX_SM_IU_C_VANES_SWING:
                case SIG_KNX_SM_IU_S_VANES_SWING:
                case SIG_KNX_SM_IU_C_BUZZERSOUND:
                case SIG_KNX_SM_IU_C_HW_ONOFF:
                case SIG_KNX_SM_IU_S_HW_ONOFF:
                case SIG_KNX_SM_IU_C_HW_ECOMODE:
                case SIG_KNX_SM_IU_S_HW_ECOMODE:
                case SIG_KNX_SM_IU_C_HW_STANDBYMODE:
                case SIG_KNX_SM_IU_S_HW_STANDBYMODE:
                case SIG_KNX_SM_IU_C_HW_POWERMODE:
                case SIG_KNX_SM_IU_S_HW_POWERMODE:
                case SIG_KNX_SM_IU_C_HW_FORCEMODE:
                case SIG_KNX_SM_IU_S_HW_FORCEMODE:
                case SIG_KNX_SM_IU_C_VENT_ONOFF:
                case SIG_KNX_SM_IU_S_VENT_ONOFF:
                case SIG_KNX_SM_IU_C_VENT_BYPASSMODE:
                case SIG_KNX_SM_IU_S_VENT_BYPASSMODE:
                case SIG_KNX_SM_IU_C_VENT_HEATEXMODE:
                case SIG_KNX_SM_IU_S_VENT_HEATEXMODE:
                case SIG_KNX_SM_IU_C_VENT_SLEEPMODE:
                case SIG_KNX_SM_IU_S_VENT_SLEEPMODE:
                case SIG_KNX_SM_IU_C_VENT_AUTOMODE:
                case SIG_KNX_SM_IU_S_VENT_AUTOMODE:
                case SIG_KNX_SM_IU_C_VENT_FS_LOW:
                case SIG_KNX_SM_IU_S_VENT_FS_LOW:
                case SIG_KNX_SM_IU_C_VENT_FS_HIGH:
                case SIG_KNX_SM_IU_S_VENT_FS_HIGH:
                case SIG_KNX_SM_IU_C_VENT_FS_TURBO:
                case SIG_KNX_SM_IU_S_VENT_FS_TURBO:
                    return "1.001: switch";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Counts the signals CreateSignalsWithParams will add. Example: an IU with 20.105 mode,
        /// bit control and status, enumerated fan, no auto fan and no KNX sensor gives
        /// 2+2+10+2+2+3+5+1+1+1+3+1+1 = 34 plus the fan bit signals (6), so 40.
        /// </summary>
        private int GetSignalsToAdd(SMUnit unit, OperatingMode opMode, FanSpeed fanSpeed, KNXTempSensor knxTempSensor)
        {
            int signalsCount = 0;
            // Each branch mirrors one in CreateSignalsWithParams. The operating-mode pair is
            // counted for any base DPT, so selDPT is assumed to be one of the three handled there.
            if (unit.type != SMUnitType.ERV)
            {
                // On/off control and status.
                signalsCount += 2;
                if (unit.type != SMUnitType.HT)
                {
                    // The operating-mode pair, whichever encoding is selected, followed by the
                    // optional cool/heat pair.
                    signalsCount += 2;
                    if (opMode.dpt1100Enabled)
                        signalsCount += 2;
                }
                if (opMode.dpt5001Enabled)
                {
                    signalsCount++;
                    if (unit.type != SMUnitType.HT)
                        signalsCount++;
                }
                if (opMode.bitControl && opMode.bitStatus)
                {
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.EHS || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV_PLUS)
                        signalsCount += 2;
                    if (unit.type != SMUnitType.HT)
                        signalsCount += 4;
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
                        signalsCount += 4;
                    if (unit.type == SMUnitType.CHILLER)
                        signalsCount += 4;
                }
                else if (opMode.bitControl || opMode.bitStatus)
                {
                    // The single-flag case counts one auto signal. EHS counts only with
                    // bitControl, matching the status-only branch that creates no EHS auto.
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV_PLUS || (unit.type == SMUnitType.EHS && opMode.bitControl))
                        signalsCount++;
                    if (unit.type != SMUnitType.HT)
                        signalsCount += 2;
                    if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
                        signalsCount += 2;
                    if (unit.type == SMUnitType.CHILLER)
                        signalsCount += 2;
                }
            }
            if (unit.type == SMUnitType.IU)
            {
                if (fanSpeed.dpt == DPTFanSpeed.DPT_VALUE1)
                    signalsCount += 2;
                if (fanSpeed.dpt == DPTFanSpeed.DPT_SCALING)
                    signalsCount += 2;
                // Fan bit signals are counted for control+status, or for either one alone.
                if (fanSpeed.bitControl && fanSpeed.bitStatus)
                    signalsCount += 6;
                else if (fanSpeed.bitControl || fanSpeed.bitStatus)
                    signalsCount += 3;
                if (fanSpeed.autoEnabled)
                    signalsCount += 2;
            }
            // Vane swing pair, IU only.
            if (unit.type == SMUnitType.IU)
                signalsCount += 2;
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || (unit.type == SMUnitType.EHS && unit.tempSensor == SMTempSensor.ENABLED))
            {
                // Setpoint control, setpoint status and ambient temperature, plus the optional KNX
                // temperature input.
                signalsCount += 3;
                if (knxTempSensor.enabled)
                    signalsCount++;
            }
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU)
            {
                //discharge setpoints cool and heat, discharge current temperature
                signalsCount += 5;
            }
            //error code
            signalsCount++;
            // Chiller error number and chiller-in-error status.
            if (unit.type == SMUnitType.CHILLER)
                signalsCount += 2;
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.AHU || unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
                signalsCount++;
            if (unit.type == SMUnitType.IU || unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
                signalsCount++;
            //comm status, remote control disablement
            signalsCount += 3;
            if (unit.type == SMUnitType.IU)
                signalsCount++;
            //unit type
            signalsCount++;
            if (unit.type == SMUnitType.HE || unit.type == SMUnitType.HT || unit.type == SMUnitType.EHS)
            {
                //hot water on/off, hot water mode, eco/standby/power modes, hot water setpoint, temperatures, water out setpoint
                signalsCount += 2 + 2 + 6 + 2 + 3 + 2;
            }
            // The 2 for EHS are the force-mode signals.
            if (unit.type == SMUnitType.EHS)
                signalsCount += 2;
            // CHILLER gets 3 water-out signals here. Its 2 error signals are counted earlier.
            if (unit.type == SMUnitType.CHILLER)
                signalsCount += 3;
            // Ventilation units get 11 control/status pairs.
            if (unit.type == SMUnitType.ERV || unit.type == SMUnitType.ERV_PLUS)
                signalsCount += 22;
            // Example: an ERV counts 1+1+1+3+1+22 = 29. A CHILLER with any base DPT and no mode
            // options counts 2+2+1+2+3+1+3 = 14.
            return signalsCount;
        }

        /// <summary>
        /// Gives 0 when no lower-indexed unit has objects, so that unit's signals go first. This
        /// position comes before broadcast and outdoor-unit objects, which carry unitID -1.
        /// </summary>
        private int CalculteIdToInsert(int selectedUnit)
        {
            // unitID -1 is below every unit index, so broadcast and outdoor-unit objects always
            // count as previous.
            List<SMObject> previousObjects = mExternal._smObjects.Where(x => x.unitID < selectedUnit).ToList();
            if (previousObjects.Count == 0)
            {
                return 0;
            }
            // Example: if the highest such configID is 50, the new block starts at 51.
            return previousObjects.OrderByDescending(x => x.configID).First().configID + 1;
        }

        /// <summary>
        /// Changing operating mode, fan speed, vane or sensor settings rebuilds the whole table.
        /// User settings are then copied back by matching unit, outdoor unit and signal.
        /// </summary>
        private void UpdateOpMode(object sender, EventArgs e)
        {
            // The sender is the new OperatingMode. It is stored first, because the rebuild reads
            // it through mInternal.
            mInternal.operatingModeConfig = (OperatingMode)sender;
            // Snapshots of the current pairs, taken before InitializeUnitsConfig clears the lists.
            List<KNXComObject> userKNXObjects = mInternal._knxObjects.ToList();
            List<SMObject> userSMObjects = mExternal._smObjects.ToList();
            InitializeUnitsConfig();
            RestoreUserConfig(userKNXObjects, userSMObjects);
        }

        private void UpdateFanSpeed(object sender, EventArgs e)
        {
            // Same sequence for a new fan speed setting: store it, snapshot, rebuild, restore.
            mInternal.fanSpeedConfig = (FanSpeed)sender;
            List<KNXComObject> userKNXObjects = mInternal._knxObjects.ToList();
            List<SMObject> userSMObjects = mExternal._smObjects.ToList();
            InitializeUnitsConfig();
            RestoreUserConfig(userKNXObjects, userSMObjects);
        }

        private void UpdateVanePos(object sender, EventArgs e)
        {
            // Same sequence for a new vane setting. The unit signal builders take only operating
            // mode, fan speed and sensor settings.
            mInternal.vanePositionConfig = (VanePosition)sender;
            List<KNXComObject> userKNXObjects = mInternal._knxObjects.ToList();
            List<SMObject> userSMObjects = mExternal._smObjects.ToList();
            InitializeUnitsConfig();
            RestoreUserConfig(userKNXObjects, userSMObjects);
        }

        private void UpdateTempSensor(object sender, EventArgs e)
        {
            // Same sequence for a new KNX temperature sensor setting, which decides whether the
            // KNX temperature input exists.
            mInternal.tempSensorConfig = (KNXTempSensor)sender;
            List<KNXComObject> userKNXObjects = mInternal._knxObjects.ToList();
            List<SMObject> userSMObjects = mExternal._smObjects.ToList();
            InitializeUnitsConfig();
            RestoreUserConfig(userKNXObjects, userSMObjects);
        }

        /// <summary>
        /// Creates the table in a fixed order: broadcast, then outdoor units, then enabled units in
        /// list order.
        /// </summary>
        private void InitializeUnitsConfig()
        {
            // Both lists start empty, so the broadcast check in CreateBroadcastSignals passes and
            // configIDs count from 0.
            mInternal._knxObjects.Clear();
            mExternal._smObjects.Clear();
            CreateBroadcastSignals(0);
            InitializeOUSignals();
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            // Disabled units get no signals, and each enabled unit adds its block.
            for (int i = 0; i < mExternal._unitList.Count; i++)
            {
                if (mExternal._unitList[i].enabled)
                {
                    CreateUnitSignals(mExternal._unitList[i]);
                }
            }
            mInternal.objectsCount = mInternal._knxObjects.Count;
            mExternal.objectsCount = mExternal._smObjects.Count;
            UpdateSignalsGridView.Invoke("", new EventArgs());
            UpdateNeedSave.Invoke("", new EventArgs());
        }

        /// <summary>
        /// Does nothing if broadcast objects already exist. The count of 8 or 9 must match
        /// CreateBroadcastObjects, which adds one per opmode choice and an optional auto-fan
        /// signal.
        /// </summary>
        private void CreateBroadcastSignals(int configIDOffset = 0)
        {
            // Broadcast objects are those with unitID and OUid both -1.
            if (mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid == -1).ToList().Count == 0)
            {
                int signalsToAdd = 0;
                if (mInternal.fanSpeedConfig.autoEnabled)
                {
                    signalsToAdd = 9;
                }
                else
                {
                    signalsToAdd = 8;
                }
                // Opens the slot at the given offset in both lists, as CreateUnitSignals does.
                // From InitializeUnitsConfig the lists are empty, so nothing moves.
                mInternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
                mExternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
                CreateBroadcastObjects(mInternal.operatingModeConfig, mInternal.fanSpeedConfig, configIDOffset);
                mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.configID).ToList();
                mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
            }
        }

        private void CreateBroadcastObjects(OperatingMode opModeConfig, FanSpeed fanSpeedConfig, int configID = -1)
        {
            int idx;
            if (configID == -1)
            {
                idx = mInternal._knxObjects.Count;
            }
            else
            {
                idx = configID;
            }
            // All broadcast objects are virtual and general, and only the addressing error is a
            // status.
            CreateKNXSMObject(-1, -1, SIG_KNX_SM_OU_ADDRESSING_ERROR, idx++, true, true, 0, true, true);
            CreateKNXSMObject(-1, -1, SIG_KNX_SM_ALL_ONOFF, idx++, false, true, 0, true, true);
            if (opModeConfig.selDPT == Base_DPT_HVAC.DPT_20_105)
            {
                // The broadcast operating mode takes the same conversion choice as units: 0 for
                // 20.105, none for 1-byte, 16 for legacy.
                CreateKNXSMObject(-1, -1, SIG_KNX_SM_ALL_OPMODE_HVAC, idx++, false, true, 0, true, true, 0);
            }
            else if (opModeConfig.selDPT == Base_DPT_HVAC.DPT_5X)
            {
                CreateKNXSMObject(-1, -1, SIG_KNX_SM_ALL_OPMODE_1BYTE, idx++, false, true, 0, true, true);
            }
            else if (opModeConfig.selDPT == Base_DPT_HVAC.DPT_5X_LEG_ME)
            {
                CreateKNXSMObject(-1, -1, SIG_KNX_SM_ALL_OPMODE_LEGACY, idx++, false, true, 0, true, true, 16);
            }
            CreateKNXSMObject(-1, -1, SIG_KNX_SM_ALL_FANSPEED, idx++, false, true, 0, true, true);
            if (fanSpeedConfig.autoEnabled)
            {
                // Remapping 1 swaps 0 and 1 on the auto fan signal.
                CreateKNXSMObject(-1, -1, SIG_KNX_SM_ALL_FANSPEED_AUTO, idx++, false, true, 0, true, true, 1);
            }
            CreateKNXSMObject(-1, -1, SIG_KNX_SM_ALL_VANEPOSITION, idx++, false, true, 0, true, true);
            CreateKNXSMObject(-1, -1, SIG_KNX_SM_ALL_SETPOINT, idx++, false, true, 0, true, true);
            CreateKNXSMObject(-1, -1, SIG_KNX_SM_ALL_VENT_ONOFF, idx++, false, true, 0, true, true);
            CreateKNXSMObject(-1, -1, SIG_KNX_SM_ALL_HOTWATER_ONOFF, idx++, false, true, 0, true, true);

            if (configID == -1)
            {
                idx = mExternal._smObjects.Count;
            }
            else
            {
                idx = configID;
            }
            // SM broadcast objects get unit -1 and the same configIDs as their KNX partners. The
            // status flag is set only on the addressing error.
            mExternal.CreateSMObject(idx, idx++, -1, true, true, true, 0, SIG_KNX_SM_OU_ADDRESSING_ERROR, -1, -1, false);
            mExternal.CreateSMObject(idx, idx++, -1, true, true, false, 1, SIG_KNX_SM_ALL_ONOFF, -1, -1, false);
            if (opModeConfig.selDPT == Base_DPT_HVAC.DPT_20_105)
            {
                mExternal.CreateSMObject(idx, idx++, -1, true, true, false, 2, SIG_KNX_SM_ALL_OPMODE_HVAC, -1, -1, false);
            }
            else if (opModeConfig.selDPT == Base_DPT_HVAC.DPT_5X)
            {
                mExternal.CreateSMObject(idx, idx++, -1, true, true, false, 2, SIG_KNX_SM_ALL_OPMODE_1BYTE, -1, -1, false);
            }
            else if (opModeConfig.selDPT == Base_DPT_HVAC.DPT_5X_LEG_ME)
            {
                mExternal.CreateSMObject(idx, idx++, -1, true, true, false, 2, SIG_KNX_SM_ALL_OPMODE_LEGACY, -1, -1, false);
            }
            mExternal.CreateSMObject(idx, idx++, -1, true, true, false, 3, SIG_KNX_SM_ALL_FANSPEED, -1, -1, false);
            if (fanSpeedConfig.autoEnabled)
            {
                mExternal.CreateSMObject(idx, idx++, -1, true, true, false, 5, SIG_KNX_SM_ALL_FANSPEED_AUTO, -1, -1, false);
            }
            mExternal.CreateSMObject(idx, idx++, -1, true, true, false, 4, SIG_KNX_SM_ALL_VANEPOSITION, -1, -1, false);
            mExternal.CreateSMObject(idx, idx++, -1, true, true, false, 5, SIG_KNX_SM_ALL_SETPOINT, -1, -1, false);
            mExternal.CreateSMObject(idx, idx++, -1, true, true, false, 6, SIG_KNX_SM_ALL_VENT_ONOFF, -1, -1, false);
            mExternal.CreateSMObject(idx, idx++, -1, true, true, false, 7, SIG_KNX_SM_ALL_HOTWATER_ONOFF, -1, -1, false);
        }

        /// <summary>
        /// An old outdoor-unit signal is removed only if no other enabled unit uses it. A new one
        /// is added only if none exists yet, and it goes after the last outdoor-unit object.
        /// </summary>
        private void UpdateOUSignals(int oldOUIndex, int newOUIndex, int currentUnit)
        {
            bool createNew = true;
            bool deleteOld = true;
            // A disabled unit never creates a new outdoor-unit signal.
            if (!mExternal._unitList[currentUnit].enabled)
            {
                createNew = false;
            }
            // Only other enabled units count. One on the old outdoor unit keeps its signal, and
            // one on the new outdoor unit means a signal already exists.
            foreach (SMUnit unit in mExternal._unitList)
            {
                if (unit.idx != currentUnit && unit.enabled)
                {
                    if (unit.outdoorUnit == oldOUIndex)
                    {
                        deleteOld = false;
                    }
                    if (unit.outdoorUnit == newOUIndex)
                    {
                        createNew = false;
                    }
                }
            }
            // When old and new outdoor unit are the same and no other enabled unit uses it, the
            // signal is deleted here and created again below, at the end of the outdoor-unit
            // block.
            if (deleteOld)
            {
                // Highest configID first, so DeleteObject's renumbering does not shift the
                // remaining targets.
                List<SMObject> orderList = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid == oldOUIndex).ToList().OrderByDescending(x => x.configID).ToList();
                foreach (SMObject obj in orderList)
                {
                    DeleteObject(obj.configID);
                }
            }
            if (createNew)
            {
                List<SMObject> ouObjects = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid != -1).ToList();
                if (ouObjects.Count > 0)
                {
                    SMObject lastObject = ouObjects.OrderByDescending(x => x.configID).First();
                    CreateOUSignals(newOUIndex, lastObject.configID + 1);
                    return;
                }
                // With no outdoor-unit objects present, the new one is appended after every
                // existing object.
                CreateOUSignals(newOUIndex, mExternal._smObjects.Count);
            }
        }

        /// <summary>
        /// Adds exactly one signal, a communication error, and returns the next free configID.
        /// </summary>
        private int CreateOUSignals(int ouIndex, int configIDOffset)
        {
            int signalsToAdd = 1;
            // Opens one slot at configIDOffset in both lists before the pair is created.
            mInternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
            mExternal.IncrementIdxConfig(configIDOffset - 1, signalsToAdd);
            CreateThisOUSignals(ouIndex, configIDOffset);
            mInternal._knxObjects = mInternal._knxObjects.OrderBy(x => x.configID).ToList();
            mExternal._smObjects = mExternal._smObjects.OrderBy(x => x.configID).ToList();
            // Example: offset 11 returns 12, the position after the new object.
            return configIDOffset + signalsToAdd;
        }

        /// <summary>
        /// Creates one signal per distinct outdoor unit of enabled units, each appended after the
        /// previous outdoor-unit object.
        /// </summary>
        private void InitializeOUSignals()
        {
            // Example: enabled units on outdoor units 0, 0 and 2 give the list 0, 2, in first-seen
            // order.
            List<int> OUList = mExternal._unitList.Where(x => x.enabled).Select(x => x.outdoorUnit).Distinct().ToList();
            for (int i = 0; i < OUList.Count; i++)
            {
                // Queried again on each pass, because the previous pass added an outdoor-unit
                // object.
                List<SMObject> ouObjects = mExternal._smObjects.Where(x => x.unitID == -1 && x.OUid != -1).ToList();
                if (ouObjects.Count > 0)
                {
                    SMObject lastObject = ouObjects.OrderByDescending(x => x.configID).First();
                    CreateOUSignals(OUList[i], lastObject.configID + 1);
                }
                else
                {
                    CreateOUSignals(OUList[i], mExternal._smObjects.Count);
                }
            }
        }

        private void CreateThisOUSignals(int ouIndex, int configID = -1)
        {
            int idx;
            if (configID == -1)
            {
                idx = mInternal._knxObjects.Count;
            }
            else
            {
                idx = configID;
            }
            // The outdoor-unit signal is a virtual status object that is not general.
            CreateKNXSMObject(-1, ouIndex, SIG_KNX_SM_OU_COMM_ERROR, idx++, true, true, 0, true, false);

            if (configID == -1)
            {
                idx = mExternal._smObjects.Count;
            }
            else
            {
                idx = configID;
            }
            // Outdoor-unit objects store signal 0 on the SM side.
            mExternal.CreateSMObject(idx, idx++, -1, true, true, true, 0, 0, ouIndex, -1, false);
        }

        #endregion

        public override List<int> GetListVisibleCols()
        {
            List<int> visibleCols = new List<int>();
            int offset = 0;
            // Internal visible column indexes come first, then external ones shifted by the
            // internal column count, matching the grid layout.
            mInternal.GetVisibleColumns(visibleCols, offset);
            offset += mInternal.columnsCount;
            mExternal.GetVisibleColumns(visibleCols, offset);
            return visibleCols;
        }

        public override List<DataGridViewColumn> GetSpecificColumnHeaders()
        {
            List<DataGridViewColumn> columns = new List<DataGridViewColumn>();
            DataGridViewCell cellTemplate = new DataGridViewTextBoxCell();
            // ConversionsEnabled is false in this class, so an empty list is returned.
            if (!ConversionsEnabled())
            {
                return columns;
            }
            DataGridViewTextButtonColumn conversionColumn = new DataGridViewTextButtonColumn();
            conversionColumn.Name = Resources.column_conversions;
            conversionColumn.ReadOnly = false;
            conversionColumn.Width = 80;
            conversionColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            // When it is created, the conversion column starts hidden.
            conversionColumn.Visible = false;
            conversionColumn.CellTemplate = cellTemplate;
            conversionColumn.ToolTipText = Resources.column_conversionTooltip;
            columns.Add(conversionColumn);
            return columns;
        }

        public override void LoadInternalConfigOptions(Control _form)
        {
            frmInternalKNX_HVAC internalForm = (frmInternalKNX_HVAC)_form;
            // autocheckNode is set true before the controls are filled and false at the end.
            internalForm.autocheckNode = true;
            internalForm.tb_physicalAddress.Text = JalvirixKNX.ConvertKNXPhysicalAddressToString(mInternal.physicalAddress);
            internalForm.cb_useExtAddresses.Checked = mInternal.useExtendedAddresses;
            // The setback controls are hidden for this project type, though the checkbox is still
            // filled below.
            internalForm.cb_opModeSetback.Visible = false;
            internalForm.label20.Visible = false;
            // SelectedIndex is the selDPT enum value, so item order must follow enum order. The
            // legacy entry is appended here for that.
            internalForm.cb_opModeBaseDPT.Items.Add(JalvirixSM.GetDPTDescription(Base_DPT_HVAC.DPT_5X_LEG_ME));
            internalForm.cb_opModeBaseDPT.SelectedIndex = (int)mInternal.operatingModeConfig.selDPT;
            internalForm.cb_opModeDPT1001.Checked = mInternal.operatingModeConfig.dpt1100Enabled;
            internalForm.cb_opModeDPT5001.Checked = mInternal.operatingModeConfig.dpt5001Enabled;
            internalForm.cb_opModeSetback.Checked = mInternal.operatingModeConfig.enableSetback;
            internalForm.cb_opModeBitControl.Checked = mInternal.operatingModeConfig.bitControl;
            internalForm.cb_opModeBitStatus.Checked = mInternal.operatingModeConfig.bitStatus;
            internalForm.cb_tempSensorEnabled.Checked = mInternal.tempSensorConfig.enabled;
            // Fan and vane DPT choices are likewise set by casting the enum to an item index.
            internalForm.cb_fanSpeedDPT.SelectedIndex = (int)mInternal.fanSpeedConfig.dpt;
            internalForm.cb_fanSpeedAutoEnabled.Checked = mInternal.fanSpeedConfig.autoEnabled;
            internalForm.cb_fanSpeedBitControl.Checked = mInternal.fanSpeedConfig.bitControl;
            internalForm.cb_fanSpeedBitStatus.Checked = mInternal.fanSpeedConfig.bitStatus;
            internalForm.cb_vanePositionDPT.SelectedIndex = (int)mInternal.vanePositionConfig.dpt;
            internalForm.cb_vanePosAutoEnabled.Checked = mInternal.vanePositionConfig.autoEnabled;
            internalForm.cb_vanePositionBitControl.Checked = mInternal.vanePositionConfig.bitControl;
            internalForm.cb_vanePositionBitStatus.Checked = mInternal.vanePositionConfig.bitStatus;
            internalForm.autocheckNode = false;
        }

        public override void LoadExternalConfigOptions(Control _form)
        {
            frmExternalSM externalForm = (frmExternalSM)_form;
            // _mComm stays null until InitializeComms has run.
            mExternal.LoadFormOptions(externalForm, _mComm);
        }

        public override string GetButtonValue(object value, int columnIndex)
        {
            // Columns outside the internal range keep the two-space default.
            string nextValue = "  ";
            string currentValue = (string)value;
            if (columnIndex < mInternal.columnsCount)
            {
                nextValue = mInternal.GetNextFlagValue(currentValue, columnIndex);
            }
            return nextValue;
        }

        public override void InitializeComms(SelroTor commObject, Control _form)
        {
            frmExternalSM externalForm = (frmExternalSM)_form;
            // Stored for LoadExternalConfigOptions and handed to the form. The form's unit limit
            // is maxUnits as last set by the licence methods.
            _mComm = commObject;
            externalForm.InitializeComms(_mComm);
            externalForm.InitializeLicense(mExternal.maxUnits);
        }

        public override bool CheckWriteEnabledInternal(int index)
        {
            return mInternal.GetWriteEnabled(index);
        }

        public override bool CheckWriteEnabledExternal(int index)
        {
            return mExternal.GetWriteEnabled(index);
        }

        public override Signals_Tab_Utils GetSpecificSignalsHandlers(Signals_Tab_Utils control)
        {
            // Hides cb_autoBacName and b_autoEnumBacInstance and wires the KNX auto-enumeration
            // event to this class.
            control.cb_autoBacName.Visible = false;
            control.b_autoEnumBacInstance.Visible = false;
            control.AutoEnumKNX += new EventHandler<MyEventArgs>(AutoEnumKNX);
            return control;
        }

        public void AutoEnumKNX(object sender, MyEventArgs e)
        {
            KNXAutoEnumStruct autoEnumParams = (KNXAutoEnumStruct)sender;
            DataGridViewSelectedCellCollection selectedCells = (DataGridViewSelectedCellCollection)e.Args[0];
            // A false result from AutoEnumGroupAddresses leaves the project unmarked.
            if (!mInternal.AutoEnumGroupAddresses(autoEnumParams.startAddress, autoEnumParams.increment, autoEnumParams.level, selectedCells, mInternal.columnsCount))
            {
                return;
            }
            UpdateNeedSave.Invoke(sender, e);
        }

        public override bool ColumnAllowMultiChange(int columnIndex)
        {
            bool allowed = true;
            // Internal columns go to mInternal, and external ones are shifted to the external
            // half's own index. Columns past both halves allow multi-change.
            if (columnIndex < mInternal.columnsCount)
            {
                allowed = mInternal.CheckColumnMultiselect(columnIndex);
            }
            else if (columnIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                allowed = mExternal.CheckColumnMultiselect(columnIndex - mInternal.columnsCount);
            }
            return allowed;
        }

        public override bool IsEnabledObject(int objectID)
        {
            return true;
        }

        public override bool CheckThisValue(int firstRowIndex, int rowIndex, int columnIndex)
        {
            // Only the KNX side validates values, and the SM half is not consulted.
            if (!mInternal.CheckThisValue(firstRowIndex, rowIndex, columnIndex))
            {
                return false;
            }
            return true;
        }

        public override bool IsFixedRows()
        {
            // Rows come from unit configuration, which fits IsRemovableRow returning false.
            return true;
        }

        public override bool IsFixedFlags()
        {
            return false;
        }

        public override bool ImportAvailable()
        {
            return false;
        }

        public override bool ConversionsEnabled()
        {
            // Returning false hides conversions: GetSpecificColumnHeaders returns no column and
            // PopulateSignalsGridView adds no conversion cell.
            return false;
        }

        public override InternalProtocol GetInternalProtocol()
        {
            return mInternal;
        }

        public override bool CheckBWCompatibility(DiscoveredDevice connectedDevice)
        {
            try
            {
                if (new Version(connectedDevice.appVersion) <= new Version("1.0.0.0"))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                JalvirixLog.WriteError("Unable to execute CheckBWCompatibility: Error -> " + ex.Message);
                // A version string that fails to parse is logged and treated as compatible.
                return true;
            }
        }

        public override string GetExternalDiagnosticTooltip(int objIndex)
        {
            SMObject smObject = mExternal._smObjects[objIndex];
            // GetSignalAllowedValues takes signal index, outdoor unit, unit, in that order.
            return JalvirixSM.GetSignalAllowedValues(smObject.signalIndex, smObject.OUid, smObject.unitID);
        }

        /// <summary>
        /// The tooltip uses the SM object's unit and signal spec index, which match the KNX row at
        /// the same position.
        /// </summary>
        public override string GetInternalDiagnosticTooltip(int objIndex)
        {
            SMObject smObject = mExternal._smObjects[objIndex];
            // Arguments are unit, outdoor unit, signal spec, which is GetAllowedValues' parameter
            // order.
            return GetAllowedValues(smObject.unitID, smObject.OUid, smObject.signalSpecIndex);
        }

        /// <summary>
        /// A border is drawn where the unit changes between consecutive rows. cfgID equal to the
        /// count means there is no next row.
        /// </summary>
        public override bool IncludeTableBorder(int cfgID, int lastIndex)
        {
            try
            {
                if (cfgID == mExternal._smObjects.Count)
                {
                    return false;
                }
                // Example: a unit 2 row followed by a unit 3 row draws a border. Broadcast and
                // outdoor-unit rows share unitID -1, so no border is drawn between them.
                if (mExternal._smObjects[cfgID].unitID != mExternal._smObjects[lastIndex].unitID)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // An out-of-range index lands here and draws no border.
                JalvirixLog.WriteError(ex);
                return false;
            }
        }

        public override DataGridViewRow CheckInternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect)
        {
            return mInternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect);
        }

        public override DataGridViewRow CheckExternalRow(DataGridViewRow tempDataRow, int indexChanged, ref bool isCorrect, bool enabledRow)
        {
            return mExternal.CheckThisRow(tempDataRow, indexChanged, ref isCorrect, enabledRow);
        }

        public override bool ValidateCell(int colIndex, object formattedValue, out string errorMessage)
        {
            // errorMessage is cleared first, so it is defined for columns beyond both halves.
            errorMessage = "";
            if (colIndex < mInternal.columnsCount)
            {
                return mInternal.CheckAllowedValue(colIndex, formattedValue, out errorMessage);
            }
            if (colIndex < mInternal.columnsCount + mExternal.columnsCount)
            {
                // External columns are validated with their index within the external half.
                return mExternal.CheckAllowedValue(colIndex - mInternal.columnsCount, formattedValue, out errorMessage);
            }
            return true;
        }
    }
}
