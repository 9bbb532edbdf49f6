/*
 * Bridges a KNX HVAC protocol side (mInternal) to an ME controller side (mExternal) whose object
 * lists run in parallel: KNX object i pairs with ME object i. Parsing and XML saving go to the two
 * sides. This class adds a list of user-overridden group addresses, read from and written to a
 * DefaultGA node. Before XBL generation, PreXBLActions keeps only enabled pairs, builds conversion
 * lists, links status objects that share a signal, and rewrites KNX external IDs, in that order.
 * License methods set object limits, and the grid methods build, colour and lock the signal table
 * rows.
 */
using Newtonsoft.Json;
using Ookii.Dialogs;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuameTix.Properties;

namespace QuameTix
{
    internal partial class JalvirixProjectKNXME : JalvirixProject
    {
        #region KNX M&E CONSTANTS
		/// <summary>
		/// First run of signal indices, numbered 0 to 14; the next run restarts at 0, so values
		/// from the two runs overlap and must not be mixed.
		/// </summary>
		public const int SIG_KNX_ME_ALL_COMMERR				= 0;
		public const int SIG_KNX_ME_ALL_RESET				= 1;
		public const int SIG_KNX_ME_ALL_ONOFF				= 2;
		public const int SIG_KNX_ME_ALL_OPMODE_IC			= 3;
		public const int SIG_KNX_ME_ALL_OPMODE_IC2			= 4;
		public const int SIG_KNX_ME_ALL_OPMODE_ICLEG		= 5;
		public const int SIG_KNX_ME_ALL_OPMODE_LS			= 6;
		public const int SIG_KNX_ME_ALL_OPMODE_ATW			= 7;
		public const int SIG_KNX_ME_ALL_FS_IC				= 8;
		public const int SIG_KNX_ME_ALL_FS_LS				= 9;
		public const int SIG_KNX_ME_ALL_FS_AUTO				= 10;
		public const int SIG_KNX_ME_ALL_VP					= 11;
		public const int SIG_KNX_ME_ALL_VP_AUTO				= 12;
		public const int SIG_KNX_ME_ALL_VP_SWING			= 13;
		public const int SIG_KNX_ME_ALL_SETPOINT			= 14;
		/// <summary>
		/// Second run of signal indices, 0 to 133. GetDefaultGAValue uses three of these values,
		/// 15, 30 and 45, as band limits for the group index.
		/// </summary>
		public const int SIG_KNX_ME_C_ONOFF					= 0;
		public const int SIG_KNX_ME_S_ONOFF					= 1;
		public const int SIG_KNX_ME_C_MODE_IC_HVAC			= 2;
		public const int SIG_KNX_ME_S_MODE_IC_HVAC			= 3;
		public const int SIG_KNX_ME_C_MODE_IC_ENUM			= 4;
		public const int SIG_KNX_ME_S_MODE_IC_ENUM			= 5;
		public const int SIG_KNX_ME_C_MODE_IC_LEGACY		= 6;
		public const int SIG_KNX_ME_S_MODE_IC_LEGACY		= 7;
		public const int SIG_KNX_ME_C_HCMODE_IC				= 8;
		public const int SIG_KNX_ME_S_HCMODE_IC				= 9;
		public const int SIG_KNX_ME_C_HEAT_MODEON_IC		= 10;
		public const int SIG_KNX_ME_C_COOL_MODEON_IC		= 11;
		public const int SIG_KNX_ME_C_AUTO_MODE_IC			= 12;
		public const int SIG_KNX_ME_S_AUTO_MODE_IC			= 13;
		public const int SIG_KNX_ME_C_HEATMODE_IC			= 14;
		public const int SIG_KNX_ME_S_HEATMODE_IC			= 15;
		public const int SIG_KNX_ME_C_COOLMODE_IC			= 16;
		public const int SIG_KNX_ME_S_COOLMODE_IC			= 17;
		public const int SIG_KNX_ME_C_FANMODE_IC			= 18;
		public const int SIG_KNX_ME_S_FANMODE_IC			= 19;
		public const int SIG_KNX_ME_C_DRYMODE_IC			= 20;
		public const int SIG_KNX_ME_S_DRYMODE_IC			= 21;
		public const int SIG_KNX_ME_S_AUTOHEATMODE_IC		= 22;
		public const int SIG_KNX_ME_S_AUTOCOOLMODE_IC		= 23;
		public const int SIG_KNX_ME_C_SBACKMODE_IC			= 24;
		public const int SIG_KNX_ME_S_SBACKMODE_IC			= 25;
		public const int SIG_KNX_ME_S_SBACK_HEATMODE_IC		= 26;
		public const int SIG_KNX_ME_S_SBACK_COOLMODE_IC		= 27;
		public const int SIG_KNX_ME_C_MODE_LS				= 28;
		public const int SIG_KNX_ME_S_MODE_LS				= 29;
		public const int SIG_KNX_ME_C_AUTOMODE_LS			= 30;
		public const int SIG_KNX_ME_S_AUTOMODE_LS			= 31;
		public const int SIG_KNX_ME_C_RECOVMODE_LS			= 32;
		public const int SIG_KNX_ME_S_RECOVMODE_LS			= 33;
		public const int SIG_KNX_ME_C_BYPASSMODE_LS			= 34;
		public const int SIG_KNX_ME_S_BYPASSMODE_LS			= 35;
		public const int SIG_KNX_ME_C_MODE_ATW				= 36;
		public const int SIG_KNX_ME_S_MODE_ATW				= 37;
		public const int SIG_KNX_ME_C_HWATERMODE_ATW		= 38;
		public const int SIG_KNX_ME_S_HWATERMODE_ATW		= 39;
		public const int SIG_KNX_ME_C_HEATMODE_ATW			= 40;
		public const int SIG_KNX_ME_S_HEATMODE_ATW			= 41;
		public const int SIG_KNX_ME_C_COOLMODE_ATW			= 42;
		public const int SIG_KNX_ME_S_COOLMODE_ATW			= 43;
		public const int SIG_KNX_ME_C_ECOMODE_ATW			= 44;
		public const int SIG_KNX_ME_S_ECOMODE_ATW			= 45;
		public const int SIG_KNX_ME_C_FREEZEMODE_ATW		= 46;
		public const int SIG_KNX_ME_S_FREEZEMODE_ATW		= 47;
		public const int SIG_KNX_ME_C_FANSPEED_ENUM4		= 48;
		public const int SIG_KNX_ME_S_FANSPEED_ENUM4		= 49;
		public const int SIG_KNX_ME_C_FANSPEED_ENUM3		= 50;
		public const int SIG_KNX_ME_S_FANSPEED_ENUM3		= 51;
		public const int SIG_KNX_ME_C_FANSPEED_ENUM2		= 52;
		public const int SIG_KNX_ME_S_FANSPEED_ENUM2		= 53;
		public const int SIG_KNX_ME_C_FANSPEED_SCALE4		= 54;
		public const int SIG_KNX_ME_S_FANSPEED_SCALE4		= 55;
		public const int SIG_KNX_ME_C_FANSPEED_SCALE3		= 56;
		public const int SIG_KNX_ME_S_FANSPEED_SCALE3		= 57;
		public const int SIG_KNX_ME_C_FANSPEED_SCALE2		= 58;
		public const int SIG_KNX_ME_S_FANSPEED_SCALE2		= 59;
		public const int SIG_KNX_ME_C_FANSPEED_1			= 60;
		public const int SIG_KNX_ME_S_FANSPEED_1			= 61;
		public const int SIG_KNX_ME_C_FANSPEED_2			= 62;
		public const int SIG_KNX_ME_S_FANSPEED_2			= 63;
		public const int SIG_KNX_ME_C_FANSPEED_3			= 64;
		public const int SIG_KNX_ME_S_FANSPEED_3			= 65;
		public const int SIG_KNX_ME_C_FANSPEED_4			= 66;
		public const int SIG_KNX_ME_S_FANSPEED_4			= 67;
		public const int SIG_KNX_ME_C_FANSPEED_AUTO			= 68;
		public const int SIG_KNX_ME_S_FANSPEED_AUTO			= 69;
		public const int SIG_KNX_ME_C_VANEPOS_ENUM			= 70;
		public const int SIG_KNX_ME_S_VANEPOS_ENUM			= 71;
		public const int SIG_KNX_ME_C_VANEPOS_SCALE			= 72;
		public const int SIG_KNX_ME_S_VANEPOS_SCALE			= 73;
		public const int SIG_KNX_ME_C_VANEPOS_AUTO			= 74;
		public const int SIG_KNX_ME_S_VANEPOS_AUTO			= 75;
		public const int SIG_KNX_ME_C_VANEPOS_HORIZ			= 76;
		public const int SIG_KNX_ME_S_VANEPOS_HORIZ			= 77;
		public const int SIG_KNX_ME_C_VANEPOS_POS2			= 78;
		public const int SIG_KNX_ME_S_VANEPOS_POS2			= 79;
		public const int SIG_KNX_ME_C_VANEPOS_POS3			= 80;
		public const int SIG_KNX_ME_S_VANEPOS_POS3			= 81;
		public const int SIG_KNX_ME_C_VANEPOS_POS4			= 82;
		public const int SIG_KNX_ME_S_VANEPOS_POS4			= 83;
		public const int SIG_KNX_ME_C_VANEPOS_VERT			= 84;
		public const int SIG_KNX_ME_S_VANEPOS_VERT			= 85;
		public const int SIG_KNX_ME_C_VANEPOS_SWING			= 86;
		public const int SIG_KNX_ME_S_VANEPOS_SWING			= 87;
		public const int SIG_KNX_ME_C_SETPOINT_IC			= 88;
		public const int SIG_KNX_ME_S_SETPOINT_IC			= 89;
		public const int SIG_KNX_ME_C_SETPOINT				= 90;
		public const int SIG_KNX_ME_S_SETPOINT				= 91;
		public const int SIG_KNX_ME_S_AMBTEMP				= 92;
		public const int SIG_KNX_ME_C_AMBTEMP				= 93;
		public const int SIG_KNX_ME_C_OPSTATUS_LS			= 94;
		public const int SIG_KNX_ME_S_OPSTATUS_LS			= 95;
		public const int SIG_KNX_ME_C_ONOFF_DIS				= 96;
		public const int SIG_KNX_ME_S_ONOFF_DIS				= 97;
		public const int SIG_KNX_ME_C_OPMODE_DIS			= 98;
		public const int SIG_KNX_ME_S_OPMODE_DIS			= 99;
		public const int SIG_KNX_ME_C_SPOINT_DIS			= 100;
		public const int SIG_KNX_ME_S_SPOINT_DIS			= 101;
		public const int SIG_KNX_ME_C_FILTER_DIS			= 102;
		public const int SIG_KNX_ME_S_FILTER_DIS			= 103;
		public const int SIG_KNX_ME_S_OPTIME				= 104;
		public const int SIG_KNX_ME_S_GROUPERR				= 105;
		public const int SIG_KNX_ME_S_GROUPERRCODE			= 106;
		public const int SIG_KNX_ME_C_GROUPERRRST			= 107;
		public const int SIG_KNX_ME_S_MODEL					= 108;
		public const int SIG_KNX_ME_C_SBACK					= 109;
		public const int SIG_KNX_ME_S_SBACK					= 110;
		public const int SIG_KNX_ME_C_SPOINT_DUAL_UPPER		= 111;
		public const int SIG_KNX_ME_S_SPOINT_DUAL_UPPER		= 112;
		public const int SIG_KNX_ME_C_SPOINT_HEAT_ATW		= 113;
		public const int SIG_KNX_ME_S_SPOINT_HEAT_ATW		= 114;
		public const int SIG_KNX_ME_C_SPOINT_DUAL_LOWER		= 115;
		public const int SIG_KNX_ME_S_SPOINT_DUAL_LOWER		= 116;
		public const int SIG_KNX_ME_C_SPOINT_ECO			= 117;
		public const int SIG_KNX_ME_S_SPOINT_ECO			= 118;
		public const int SIG_KNX_ME_C_SPOINT_AUTO			= 119;
		public const int SIG_KNX_ME_S_SPOINT_AUTO			= 120;
		public const int SIG_KNX_ME_C_SPOINT_HWATER			= 121;
		public const int SIG_KNX_ME_S_SPOINT_HWATER			= 122;
		public const int SIG_KNX_ME_C_SPOINT_SBACKU			= 123;
		public const int SIG_KNX_ME_S_SPOINT_SBACKU			= 124;
		public const int SIG_KNX_ME_C_SPOINT_FREEZE			= 125;
		public const int SIG_KNX_ME_S_SPOINT_FREEZE			= 126;
		public const int SIG_KNX_ME_C_SPOINT_SBACKL			= 127;
		public const int SIG_KNX_ME_S_SPOINT_SBACKL			= 128;
		public const int SIG_KNX_ME_C_SPOINT_COOLATW		= 129;
		public const int SIG_KNX_ME_S_SPOINT_COOLATW		= 130;
        public const int SIG_KNX_ME_S_OUTDOOR_TEMP          = 131;
        public const int SIG_KNX_ME_S_FILTER                = 132;
        public const int SIG_KNX_ME_S_FILTER_RST            = 133;
        #endregion

        /// <summary>
        /// Two halves of the project: the KNX side and the ME side. Their object lists are indexed
        /// together row by row.
        /// </summary>
        private InternalKNX_HVAC mInternal;
        private ExternalME mExternal;

        private const string		ERROR_MAXOBJECTS    = "MAXOBJECTS";    //Error while trying to add more objects than allowed

        /// <summary>
        /// UpdateProjectLicense applies the numeric license only while this is 0.
        /// </summary>
        int licenseType = 0;

        public const int COUNT_CONTROLLER_SIGNALS = 13;

        private SelroTor _mComm;

        #region Event Handlers
        /// <summary>
        /// These events are raised by the private forwarders below, which relay notifications from
        /// mInternal to the main UI.
        /// </summary>
        public override event System.EventHandler UpdateSignalsGridView;
        public override event System.EventHandler UpdateThisSignalGridView;
        public override event System.EventHandler UpdateNeedSave;
        public override event System.EventHandler AutoEnumKNXColMainHandler;
        public override event System.EventHandler StopUpdateSignalsGridView;
        #endregion

        /// <summary>
        /// Subscribes to the KNX side's notifications so grid refreshes, auto-enumeration and
        /// DefaultGA parsing started there reach this class.
        /// </summary>
        public JalvirixProjectKNXME (INTERNAL_PROTOCOLS _internal, EXTERNAL_PROTOCOLS _external) : base(_internal, _external)
        {
            mInternal = new InternalKNX_HVAC();
            mInternal.UpdateSignalsGridViewInternal += UpdateSignals;
            mInternal.UpdateObjectInDataGridView += UpdateThisSignal;
            mInternal.AutoEnumKNXGroupAddress += AutoEnumKNXGroupAddress;
            mInternal.ParseDefaultGANode += ParseDefaultGANode;
           
            mExternal = new ExternalME();

            // Starts with an empty override list so GetInternalXMLNode can check its Count before
            // any project has been parsed.
            defaultGAList = new List<UserGroupAddress>();
            oemCodes.Add(0);
        }

        /// <summary>
        /// Passes the KNX side's auto-enumeration request on to the main UI handler unchanged.
        /// </summary>
        private void AutoEnumKNXGroupAddress(object sender, EventArgs e) { AutoEnumKNXColMainHandler(sender, e); }

        #region Saving Exclusion GroupAddresses
        /// <summary>
        /// Holds only group addresses the user changed away from the value GetDefaultGAValue
        /// computes, keyed by controller, group and signal index.
        /// </summary>
        private List<UserGroupAddress> defaultGAList;   //Internal variable to save user values of exclusion GA addresses

        /// <summary>
        /// Receives the DefaultGA XML node as sender. Each child must carry ControllerIdx,
        /// GroupIdx, SignalIdx and GA attributes, and the first three must be numeric, or
        /// Convert.ToInt32 throws.
        /// </summary>
        private void ParseDefaultGANode(object sender, EventArgs e)
        {
            XmlNode nodesList = (XmlNode)sender;

            // Replaces rather than appends, so loading a second project does not keep overrides
            // from the first.
            defaultGAList = new List<UserGroupAddress>();   //Clear list of defaultGA addresses

            //CustomDefaultGAElements
            foreach (XmlNode node in nodesList)
            {
                // Builds one override entry from the same four attributes that GetInternalXMLNode
                // writes, so saved overrides load back unchanged.
                UserGroupAddress obj = new UserGroupAddress();
                obj.controllerIdx = Convert.ToInt32(node.Attributes["ControllerIdx"].Value);
                obj.groupIdx = Convert.ToInt32(node.Attributes["GroupIdx"].Value);
                obj.signalIdx = Convert.ToInt32(node.Attributes["SignalIdx"].Value);
                obj.groupAddress = node.Attributes["GA"].Value;


                //Add default user values to defaultGA collection
                defaultGAList.Add(obj);
            }
        }

        /// <summary>
        /// Sender is the edited group address text and e carries the row index. The row's ME object
        /// supplies the key that UpdateGADefaultCollection stores and GetDefaultGAValue recomputes.
        /// </summary>
        private void UpdateGADefaultCollection(object sender, EventArgs e)
        {
            string editedGroupAddress = (string)sender; //We get the GroupAddress String
            // Only Args[0] is read; the cell index in Args[1] plays no part here.
            int rowIdx = (int)((MyEventArgs)e).Args[0];   //((MyEventArgs)e).Args[0] = "ROW INDEX" and ((MyEventArgs)e).Args[1] = "CELL INDEX"

            //We need to identify this object - because numbers are using the same as default, we use configID
            int controllerIdx = mExternal._meObjects[rowIdx].g50ID; //Controllers start with 0 < n, by default 0 is main controller, 1 = exclusion, 2 = common
            int groupIdx = mExternal._meObjects[rowIdx].groupID; //Groups start with 0 < n
            int signalIdx = mExternal._meObjects[rowIdx].signalSpecIndex;

            // Only user edits that differ from the computed default are stored. An edit back to
            // the default value removes an entry that was stored earlier.
            if (editedGroupAddress != GetDefaultGAValue(controllerIdx, groupIdx, signalIdx))    //We save the GroupAddress only if it's different from the default one
            {
                //Check if object already exists in defaultCollection, if it does change the value, else add to collection
                int defaultGAIdxChanged = defaultGAList.FindIndex(x => x.controllerIdx == controllerIdx && x.groupIdx == groupIdx && x.signalIdx == signalIdx);
                // Example: for row key (0, 2, 3) a first non-default edit adds an entry, a later
                // edit changes its GA, and an edit back to the default removes it.
                UserGroupAddress obj;
                if (defaultGAIdxChanged != -1)
                {
                    // Reads the entry, changes its GA and writes it back; if UserGroupAddress is a
                    // value type, the list indexer hands out a copy, and without the write-back
                    // the change would be lost.
                    obj = defaultGAList[defaultGAIdxChanged];
                    obj.groupAddress = editedGroupAddress; //We create the new struct reference element
                    defaultGAList[defaultGAIdxChanged] = obj;
                }
                else
                {
                    obj = new UserGroupAddress();
                    obj.controllerIdx = controllerIdx;
                    obj.groupIdx = groupIdx;
                    obj.signalIdx = signalIdx;
                    obj.groupAddress = editedGroupAddress;
                    //Add default user values to defaultGA collection
                    defaultGAList.Add(obj);
                }
            }
            else
            {
                // RemoveAll also handles the case where nothing was stored for this key.
                defaultGAList.RemoveAll(x => x.controllerIdx == controllerIdx && x.groupIdx == groupIdx && x.signalIdx == signalIdx);
            }
        }

        /// <summary>
        /// For a determinded controllerIdx, groupIdx and signalIdx, this function creates the default GA using the ProjectConstant.
        /// </summary>
        /// <param name="controllerIdx">This is the index of the controller as appears in the exclusion list</param>
        /// <param name="groupIdx">This is the index of the group where the object is located</param>
        /// <param name="signalIdx">This is the index of the external object</param>
        /// <returns></returns>
        private string GetDefaultGAValue(int controllerIdx, int groupIdx, int signalIdx)
        {
            // The incoming index is zero-based. It is bumped once here, and the group-based
            // branches below add one more when they build the third address level.
            signalIdx = signalIdx + 1;

            ushort newAddr;

            // A group index of -1 yields a plain number, not a three-level address. Example:
            // signalIdx 0 on controller 0 gives 1; on controller 1 it gives 1 + 15 = 16.
            if (groupIdx == -1)
            {
                //We need to consider the controller (0=Main, 1=Exclusion)
                newAddr = (ushort)signalIdx;
                if (controllerIdx == 1) newAddr += SIG_KNX_ME_S_HEATMODE_IC;    //S_IC
            }
            else
            {
                // Controller index 1 is remapped to 4, which moves it onto higher middle-level
                // numbers in every band below.
                if (controllerIdx == 1) controllerIdx = 4;   //Exclusion controller starts with 4

                //Depending on the MAINs signal type (COMMON, STATUS or CONTROL) we use a different calculation
                if (groupIdx < SIG_KNX_ME_S_HEATMODE_IC)    //COMMON
                {
                    // Group indices below 15 map to first level groupIdx+1 and middle level
                    // controllerIdx. Example: groupIdx 2, controller 0, signalIdx 3 gives "3/0/5".
                    JalvirixKNX.ConvertStringToKNXAddress((groupIdx + 1) + "/" + controllerIdx + "/" + (signalIdx + 1), out newAddr);
                }
                else if (groupIdx < SIG_KNX_ME_C_AUTOMODE_LS)   //STATUS
                {
                    // Group indices 15 to 29 restart the first level at 1 and shift the middle
                    // level by 1. Example: groupIdx 20, controller 0, signalIdx 0 gives "6/1/2".
                    JalvirixKNX.ConvertStringToKNXAddress((groupIdx + 1 - SIG_KNX_ME_S_HEATMODE_IC) + "/" + (controllerIdx + 1) + "/" + (signalIdx + 1), out newAddr);
                }
                else if (groupIdx < SIG_KNX_ME_S_ECOMODE_ATW)   //CONTROL
                {
                    // Group indices 30 to 44 restart the first level at 1 and shift the middle
                    // level by 2. Example: groupIdx 30, controller 1 (remapped to 4), signalIdx 0
                    // gives "1/6/2".
                    JalvirixKNX.ConvertStringToKNXAddress((groupIdx + 1 - SIG_KNX_ME_C_AUTOMODE_LS) + "/" + (controllerIdx + 2) + "/" + (signalIdx + 1), out newAddr);
                }
                else   //EXCLUSION (SHOULD BE NEVER HERE BECAUSE THEY CANT BE AUTO ENUMELATED
                {
                    // Group indices 45 and above restart the first level at 1 and shift the middle
                    // level by 3.
                    JalvirixKNX.ConvertStringToKNXAddress((groupIdx + 1 - SIG_KNX_ME_S_ECOMODE_ATW) + "/" + (controllerIdx + 3) + "/" + (signalIdx + 1), out newAddr);
                }
            }
            // UpdateGADefaultCollection compares this string with the edited text. Formatting here
            // must therefore match the text shown in the grid, or every edit would count as an
            // override.
            return JalvirixKNX.ConvertKNXAddressToString(newAddr, 3, mInternal.useExtendedAddresses);
        }
        #endregion

        /// <summary>
        /// Always reports ME_AC_KNX; the setter discards any value assigned to it.
        /// </summary>
        public override CompID CompatibilityID
        {
            get => CompID.ME_AC_KNX;
            set { }
        }

        public override void ParseInternalProtocol(XmlNode node)
        {
            mInternal.ParseProtocol(node);
        }

        public override void ParseExternalProtocol(XmlNode node)
        {
            mExternal.ParseProtocol(node);
        }

        /// <summary>
        /// The KNX side writes its protocol XML first. The override list is then appended to the
        /// passed node, not to the returned element, and only when it has entries.
        /// </summary>
        public override XmlElement GetInternalXMLNode(ref XmlElement node, XmlDocument xDoc) {
            XmlElement returnXElement = mInternal.GetXMLProtocol(node, xDoc);

            if (defaultGAList.Count != 0)
            {
                //We create a node with the custom default GAs
                XmlElement xCustomGANode = xDoc.CreateElement("DefaultGA");
                foreach (UserGroupAddress obj in defaultGAList)
                {
                    //Create element for this registry
                    XmlElement xGAElement = xDoc.CreateElement("DefaultGAElement");
                    xGAElement.SetAttribute("ControllerIdx", obj.controllerIdx.ToString());
                    xGAElement.SetAttribute("GroupIdx", obj.groupIdx.ToString());
                    xGAElement.SetAttribute("SignalIdx", obj.signalIdx.ToString());
                    xGAElement.SetAttribute("GA", obj.groupAddress);

                    xCustomGANode.AppendChild(xGAElement);
                }

                // When no overrides exist, no DefaultGA node is written, and ParseDefaultGANode is
                // not reached for that project.
                node.AppendChild(xCustomGANode);
            }

            return returnXElement;
        }

        public override XmlElement GetExternalXMLNode(ref XmlElement node, XmlDocument xDoc)
        {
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
        /// Each call rebuilds the link table and both enabled lists from scratch. The steps depend
        /// on each other's IDs, so their order matters.
        /// </summary>
        public override void PreXBLActions()
        {
            //Create Link Table
            mLinkTable = new LinkTable();
            {
                //1st We check if commEnabled is true, and add it to a new enabled list (KNX Side and ME Side)
                mInternal._enabledKnxObjects = new List<KNXComObject>();
                // Requires _meObjects to hold at least as many entries as _knxObjects, since both
                // lists are indexed by the same i.
                mExternal._enabledMEObjects = new List<MEObject>();
                for (int i = 0; i < mInternal._knxObjects.Count; i++)
                {
                    if (mInternal._knxObjects[i].commEnabled)
                    {
                        KNXComObject tempObject = mInternal._knxObjects[i];
                        // The enabled KNX object and its ME partner both get the same position as
                        // externalID, so each can find the other in the enabled lists. Example: if
                        // objects 0 and 3 are enabled, object 3 gets externalID 1 on both sides.
                        tempObject.externalID = (short)mInternal._enabledKnxObjects.Count;
                        mInternal._enabledKnxObjects.Add(tempObject);
                        MEObject tempObject2 = mExternal._meObjects[i];
                        tempObject2.externalID = (short)mExternal._enabledMEObjects.Count;
                        mExternal._enabledMEObjects.Add(tempObject2);
                    }
                }

                #region Conversion Tables
                //2nd We search for concordances and filters - this has to be done always from KNX to M&E
                CreateConversionsTable();
                #endregion

                #region LinkTable
                //3rd We search for repeated OK objects to be linked from Ext Field (instead of multiple dataPoints)
                foreach (MEController cont in mExternal._g50List)
                {
                    // For every controller and group, status objects that share a signalIndex are
                    // linked so one value can feed several objects.
                    foreach (MEGroup group in cont.groups)
                    {
                        //We search for status signals that belongs to each controller and group
                        List<MEObject> statusSignals = mExternal._enabledMEObjects.Where(x => x.isStatus == true && x.g50ID == cont.index && x.groupID == group.idx).ToList();

                        //We group them by signal (e.g. G50[x].GRUPO[y].ACTUAL_TEMPERATURE and G50[x].GRUPO[y].SETPOINT as one)
                        foreach (int signalIndex in statusSignals.Select(x => x.signalIndex).Distinct().ToList())
                        {
                            //We search objects using this signalIdentifier
                            List<MEObject> grouppedObjects = statusSignals.Where(x => x.signalIndex == signalIndex && x.isStatus == true && x.signalIndex != -1).ToList();

                            //If we have more than one device that uses this status, we need to add to the Link Table
                            if (grouppedObjects.Count > 1)
                            {
                                // Collected before the loop below overwrites externalID and
                                // conversionID, so the link table receives the positions and the
                                // conversion lists built by CreateConversionsTable.
                                List<int> configIDs = new List<int>();
                                List<int> conversionIDs = new List<int>();
                                foreach (MEObject obj in grouppedObjects)
                                {
                                    configIDs.Add(obj.externalID);
                                    conversionIDs.Add(obj.conversionID);
                                }
                                //Now we add them to the Link Table
                                int tempLink = mLinkTable.CreateLinkTableCollection(0, configIDs, conversionIDs);

                                //Now we update the external fields of the grouped objects (only for STATUS signals)
                                for (int i = 0; i < grouppedObjects.Count; i++)
                                {
                                    // Located by configID and written back into the enabled list,
                                    // because grouppedObjects holds its own copies of the entries.
                                    if (grouppedObjects[i].signalIndex == signalIndex)
                                    {
                                        int objIdx = mExternal._enabledMEObjects.FindIndex(x => x.configID == grouppedObjects[i].configID);    //Get index
                                        if (objIdx != -1)
                                        {
                                            MEObject tempObj = mExternal._enabledMEObjects[objIdx];
                                            tempObj.useLinkTable = true;
                                            // After this, a linked ME object's externalID is a
                                            // link table index, not its position. That is why
                                            // CreateConversionsTable, which reads positions, has
                                            // to run first.
                                            tempObj.externalID = (short)tempLink;
                                            tempObj.conversionID = 255; //Disable conversions - could cause problems with filters for common signals
                                            mExternal._enabledMEObjects[objIdx] = tempObj;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
                //We set G50 error signals that have non assigned objects
                mExternal.UpdateG50CommError();

                #region ReAddress ID
                // Here the KNX externalID is still the pair position set in the first step, so it
                // indexes the matching enabled ME object.
                for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
                {
                    KNXComObject currentInternalObj = mInternal._enabledKnxObjects[i];
                    MEObject currentExternalObj = mExternal._enabledMEObjects[currentInternalObj.externalID];
                    //ME externalID needs to be calculated using mode and group identifiers - Note: it's easier to calculate externalID than call LinkTable when evaluating reading requests
                    currentInternalObj.externalID = (short)JalvirixME.ConstructMEExternalID(currentExternalObj);
                    // Written back so the enabled KNX list holds the ME-derived ID that replaces
                    // the position index.
                    mInternal._enabledKnxObjects[i] = currentInternalObj;
                }
                #endregion
            }
        }

        /// <summary>
        /// Gives each enabled object on both sides a conversion list ID, with 255 when no list is
        /// built. It relies on ME externalID still being the pair position.
        /// </summary>
        private void CreateConversionsTable()
        {
            // Cleared so that repeated XBL builds do not pile up conversions from earlier runs.
            this.activeConversions = new List<Conversion>();    //Reset before creating
            this.activeMappings = this.mRemappings;             //COPY from project

            //KNX side - We search for concordances
            for (int i = 0; i < mInternal._enabledKnxObjects.Count; i++)
            {
                // 255 is the default when the object has neither filters nor operations.
                int conversionListID = 255;
                // An ID is stored as a short, so it is copied out, changed and stored back in the
                // list.
                if (mInternal._enabledKnxObjects[i].filterIDs.Count > 0 || mInternal._enabledKnxObjects[i].operationIDs.Count > 0)
                {
                    conversionListID = JalvirixConversion.CreateConversionList(mInternal._enabledKnxObjects[i].filterIDs, mInternal._enabledKnxObjects[i].operationIDs, this.mFilters, this.mOperations, this.activeConversions);
                }
                KNXComObject tempObj = mInternal._enabledKnxObjects[i];
                tempObj.conversionID = (short)conversionListID;
                mInternal._enabledKnxObjects[i] = tempObj;
            }

            //ME side - We search for concordances
            for (int i = 0; i < mExternal._enabledMEObjects.Count; i++)
            {
                int conversionListID = 255;

                // Before linking, the ME externalID equals the pair position, so it finds the
                // partner KNX object.
                int KNXtoMEObjIdx = mExternal._enabledMEObjects[i].externalID;

                // An ME object also gets a list when only its KNX partner has filters. That list
                // is still built from the ME object's own filter and operation IDs.
                if (mExternal._enabledMEObjects[i].filterIDs.Count > 0 || mExternal._enabledMEObjects[i].operationIDs.Count > 0 || mInternal._enabledKnxObjects[KNXtoMEObjIdx].filterIDs.Count > 0)
                {
                    conversionListID = JalvirixConversion.CreateConversionList(mExternal._enabledMEObjects[i].filterIDs, mExternal._enabledMEObjects[i].operationIDs, this.mFilters, this.mOperations, this.activeConversions);
                }
                MEObject tempObj = mExternal._enabledMEObjects[i];
                tempObj.conversionID = (short)conversionListID;
                mExternal._enabledMEObjects[i] = tempObj;
            }
        }

        /// <summary>
        /// Nothing to do after XBL generation for this project type.
        /// </summary>
        public override void PostXBLActions()
        {
        }

        /// <summary>
        /// Accepts any XBL parameter list without reading it and reports success.
        /// </summary>
        public override bool UpdateProjectParametersFromXBL(List<XBLElement> XBLInfo)
        {
            return true;
        }

        /// <summary>
        /// The license text must be numeric, or Convert.ToInt32 throws. Only the values 50 and 100
        /// set controller and group limits.
        /// </summary>
        public override void UpdateProjectLicense(string appLicense)
        {
            int license = Convert.ToInt32(appLicense);

            if (licenseType == 0)
            {
                switch (license)
                {
                    // Example: license "50" sets both object limits to 10000, one controller and
                    // 50 groups; "100" allows two controllers and 100 groups.
                    case 50:
                        mInternal.maxObjects = 10000;
                        mExternal.maxObjects = 10000;
                        mExternal.maxControllers = 1;
                        mExternal.maxGroups = 50;
                        break;
                    case 100:
                        mInternal.maxObjects = 10000;
                        mExternal.maxObjects = 10000;
                        mExternal.maxControllers = 2;
                        mExternal.maxGroups = 100;
                        break;
                    default:
                        // Any other number sets both object limits to -1 and leaves the controller
                        // and group limits as they were.
                        mInternal.maxObjects = -1;
                        mExternal.maxObjects = -1;
                        break;
                }
            }
        }

		/// <summary>
		/// Indices 1 to 3 set fixed object limits on both sides and leave the controller and group
		/// limits unchanged.
		/// </summary>
		public override void SetManualLicense(int selectedIndex, string deviceLicense)
		{
			switch (selectedIndex)
            {
				case 1: //SINGLE
					mInternal.maxObjects = 100;
					mExternal.maxObjects = 100;
					break;
				case 2: //DIN 2D
					mInternal.maxObjects = 500;
					mExternal.maxObjects = 500;
					break;
				case 3: //DIN 10D
					mInternal.maxObjects = 3000;
					mExternal.maxObjects = 3000;
					break;
				// Any other index first sets -1 on both sides. A non-null device license then
				// overrides this through UpdateProjectLicense, for example "100" giving 10000.
				default:    //DEMO
					mInternal.maxObjects = -1;
					mExternal.maxObjects = -1;
					if(deviceLicense != null)
					{
						UpdateProjectLicense(deviceLicense);
					}
					break;
			}
		}

        /// <summary>
        /// Counts commEnabled KNX objects, the same test PreXBLActions uses, so the result equals
        /// the size of the enabled lists it builds.
        /// </summary>
        public override int GetActiveSignals()
        {
            int count = 0;

            foreach (KNXComObject knxObject in mInternal._knxObjects)
            {
                if (knxObject.commEnabled)
                {
                    count++;
                }
            }

            return count;
        }
        
        /// <summary>
        /// Reports only the KNX side limit; SetManualLicense and UpdateProjectLicense always give
        /// both sides the same value.
        /// </summary>
        public override int GetMaxSignals () {
            return mInternal.maxObjects;
        }

        /// <summary>
        /// Returns the comment from the external input licence
        /// </summary>
        /// <param name="appLicense"></param>
        /// <returns></returns>
        internal static string GetLicenseComment(string appLicense)
        {
            // Returns "-" whatever license is passed.
            return "-";
        }

        #region Event handlers
        /// <summary>
        /// Updates main data grid in main UI interface.
        /// </summary>
        private void UpdateSignals(object sender, EventArgs e)
        {
            // Raises the grid refresh with an empty string as sender rather than passing on the
            // original sender.
            UpdateSignalsGridView("", e);
        }
        private void UpdateThisSignal(object sender, EventArgs e)
        {
            // Sender must be a CellModification, or the cast throws before the UI event is raised.
            CellModification modifiedCell = (CellModification)sender;
            UpdateThisSignalGridView(modifiedCell, e);
        }
        /// <summary>
        /// Updates NeedSave variable in main UI to mark as pending changes to save.
        /// </summary>
        private void UpdateNeedSaveProtocol(object sender, EventArgs e)
        {
            // Raises the need-save event with an empty string as sender.
            UpdateNeedSave("", e); //Update parent UI to mark as changes to be saved.
        }
        #endregion

        #region Fill_Main_Table
        /// <summary>
        /// Checks a single row from the dataGridView to disable the input of invalid data for this specific external protocol
        /// </summary>
        /// <param name="dataGridViewRow"></param>
        /// <param name="indexChanged"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public override DataGridViewRow CheckThisRowSpecific(DataGridViewRow dataGridViewRow, int indexChanged, int rowIndex = -1)
        {
            // A row that is not yet in a DataGridView has Index -1, so PopulateSignalsGridView
            // passes the position explicitly.
            int rowIdx;
            if (rowIndex != -1) rowIdx = rowIndex;
            else rowIdx = dataGridViewRow.Index;

            #region R-W COLUMN
            // Status objects show R and T and clear W, U and RI. Other objects show only W, and
            // their U and RI cells are left untouched.
            if (!mExternal._meObjects[rowIdx].isStatus)
            {
                dataGridViewRow.Cells[mInternal.COL_R].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_T].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_W].Value = "W";
            }
            else
            {
                dataGridViewRow.Cells[mInternal.COL_W].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_U].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_RI].Value = "  ";
                dataGridViewRow.Cells[mInternal.COL_R].Value = "R";
                dataGridViewRow.Cells[mInternal.COL_T].Value = "T";
            }
            #endregion

            #region Protect No editable columnd
            // Rows that are not fixed are not touched here, so their external cells keep whatever
            // ReadOnly state they already had.
            if (mInternal._knxObjects[rowIdx].isFixed == true)
            {
                // External cells follow all internal cells in the row, so their column indices are
                // offset by the internal column count.
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_INDEX].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_GROUP].ReadOnly = true;
                dataGridViewRow.Cells[mInternal.columnsCount + mExternal.COL_CONTROLLER].ReadOnly = true;
            }
            #endregion
            #region Read-à-Only
            // These cells are locked on every row, fixed or not. Only listening and sending stay
            // editable.
            dataGridViewRow.Cells[mInternal.COL_DESCRIPTION].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_VALUES].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_DPT].ReadOnly = true;
            #endregion
            #region Read-át-RW
            dataGridViewRow.Cells[mInternal.COL_U].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_T].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_RI].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_W].ReadOnly = true;
            dataGridViewRow.Cells[mInternal.COL_R].ReadOnly = true;
            #endregion
            #region R-at-W
            dataGridViewRow.Cells[mInternal.COL_LISTENING].ReadOnly = false;
            dataGridViewRow.Cells[mInternal.COL_SENDING].ReadOnly = false;
            #endregion

            return dataGridViewRow;
        }

        /// <summary>
        /// Updates main data grid in main UI interface - starts a list of datarows will all the items in the scene.
        /// </summary>
        public override List<DataGridViewRow> PopulateSignalsGridView()
        {
            List<string[]> rows = new List<string[]>(); //DEPRECATED
            List<DataGridViewRow> objectRows = new List<DataGridViewRow>(); //What we really want to populate

            // Any failure while building a row empties the whole result, so the grid shows no rows
            // rather than a partial list.
            try
            {
                // Row i pairs KNX object i with ME object i, so the ME list must be at least
                // objectsCount long.
                for (int i = 0; i < mInternal.objectsCount; i++)
                {
                    string[] valuesInternal = new string[mInternal.columnsCount];
                    string[] valuesExternal = new string[mExternal.columnsCount];

                    DataGridViewRow objRow = new DataGridViewRow();

                    // Internal cells go first and external cells follow. CheckThisRowSpecific
                    // depends on that layout for its column offsets.
                    mInternal.PopulateRow(ref objRow, i);
                    mExternal.PopulateRow(ref objRow, i);

                    // Extra parameter cells are added only when conversions are enabled, after
                    // both protocol column sets.
                    if (ConversionsEnabled())
                    {
                        PopulateExtraParameters(ref objRow, i);
                    }

                    // Every cell in the row gets the same colours, worked out once per object
                    // index.
                    Color objRowBackColor = GetRowBackColor(i);
                    Color objRowForeColor = GetRowForeColor(i);
                    foreach (DataGridViewCell cell in objRow.Cells)
                    {
                        //Set color defined by IN or OUT connections
                        cell.Style.BackColor = objRowBackColor;
                        cell.Style.ForeColor = objRowForeColor;
                    }
                    // The row is added before it is checked, so objectRows.Count - 1 equals i and
                    // gives CheckThisRowSpecific a valid index while the row is not yet in a grid.
                    objectRows.Add(objRow);
                    #region Disable/Lock inputs based on selected protocol
                    //Allow/deny edition - based on specific rules
                    objRow = CheckThisRowSpecific(objRow, -1, objectRows.Count - 1);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // The error is logged with the exception message, and the caller receives an empty
                // list.
                JalvirixLog.WriteLog(Resources.message_errorDataGrid + ex.Message);
                objectRows.Clear();    //GridView will be empty
            }

            return objectRows;
        }
        #endregion
    }
}
