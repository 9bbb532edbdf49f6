using System;
using System.Collections.Generic;
using System.Xml;

namespace QuameTix.Protocols.KNX
{
    /// <summary>
    /// A struct to hold the linkages between virtual o and ga's after they may need to be remapped due to a reordering of the lists
    /// </summary>
    public class Association
    {
        /// <summary>
        /// Both indices are Int16, so a list position above 32767 cannot be stored.
        /// </summary>
        public Int16 goIndex;
        public Int16 addressIndex;

        /// <summary>
        /// Copies both index fields into a new instance, so the new one can be changed without
        /// affecting the source.
        /// </summary>
        public Association CopyTo()
        {
            return new Association
            {
                addressIndex = addressIndex,
                goIndex = goIndex
            };
        }

        public void CopyFrom(Association baseObject)
        {
            goIndex = baseObject.goIndex;
            addressIndex = baseObject.addressIndex;
        }



        public Association(Association baseObject)
        {
            CopyFrom(baseObject);
        }
        public Association()
        {

        }


    }

    /// <summary>
    /// Class to store the status of a DPT
    /// </summary>
    public class DptObject
    {
        public UInt16 Value { get; set; }

        public DptObject(DptObject baseObject)
        {
            Value = baseObject.Value;
        }
        public DptObject()
        {

        }
        /// <summary>
        /// A missing "Value" attribute yields 0. The value read is cast to UInt16, so it must fit
        /// in 0..65535.
        /// </summary>
        public DptObject(XmlNode dptNode)
        {
            Value = (UInt16)JalvirixXML.GetAttributeWithDefault(dptNode, "Value", 0);

        }
    }

    /// <summary>
    /// Struct to hold all the enum bools for the type of Fan DPT structure used
    /// </summary>
    public class FanSpeed
    {
        /// <summary>
        /// type of DPT used for FanSpeed control/Status
        /// </summary>
        public DptFanSpeed DptValue { get; set; }
        public bool AutoEnabled { get; set; }
        public bool BitControlEnabled { get; set; }
        public bool BitStatusEnabled { get; set; }
        public bool MedLowEnabled { get; set; }

        public FanSpeed(FanSpeed baseObject)
        {
            AutoEnabled = baseObject.AutoEnabled;
            BitControlEnabled = baseObject.BitControlEnabled;
            BitStatusEnabled = baseObject.BitStatusEnabled;
            DptValue = baseObject.DptValue;
            MedLowEnabled = baseObject.MedLowEnabled;
        }

        public FanSpeed()
        {

        }

        /// <summary>
        /// The DPT index is read from the same attribute twice. Only DptValue keeps the result.
        /// </summary>
        public FanSpeed(XmlNode fanSpeedNode)
        {
            Int32 dptIndex = JalvirixXML.GetAttributeWithDefault(fanSpeedNode, "DPTIndex", 0);
            DptValue = (DptFanSpeed)JalvirixXML.GetAttributeWithDefault(fanSpeedNode, "DPTIndex", 0);
            // Missing flag attributes default to false, so older files without them load with the
            // options off.
            AutoEnabled = JalvirixXML.GetAttributeWithDefault(fanSpeedNode, "AutoEnabled", false);
            // The attribute names "BitControl" and "BitStatus" must stay the same in ToXML and
            // here, or saved files lose these flags.
            BitControlEnabled = JalvirixXML.GetAttributeWithDefault(fanSpeedNode, "BitControl", false);
            BitStatusEnabled = JalvirixXML.GetAttributeWithDefault(fanSpeedNode, "BitStatus", false);
            MedLowEnabled = JalvirixXML.GetAttributeWithDefault(fanSpeedNode, "MedLowEnabled", false);
        }

        /// <summary>
        /// Writes the enum as its integer value. Renumbering DptFanSpeed members would change how
        /// saved files load.
        /// </summary>
        internal XmlElement ToXML(XmlDocument xDoc)
        {
            XmlElement fanNode = xDoc.CreateElement("FanSpeed");

            fanNode.SetAttribute("DPTIndex", ((Int32)DptValue).ToString());
            fanNode.SetAttribute("AutoEnabled", AutoEnabled.ToString());
            fanNode.SetAttribute("BitControl", BitControlEnabled.ToString());
            fanNode.SetAttribute("BitStatus", BitStatusEnabled.ToString());
            fanNode.SetAttribute("MedLowEnabled", MedLowEnabled.ToString());

            return fanNode;
        }
    }

    /// <summary>
    /// Class to hold a KNX Group Address and provide a String for display for the string version of the address
    /// </summary>
    public class GroupAddress
    {
        public UInt16 Address { get; set; }
        public string AddressString { get; set; }

        public GroupAddress(GroupAddress baseObject)
        {
            Address = baseObject.Address;
            AddressString = baseObject.AddressString;
        }

        public GroupAddress()
        {
            Address = 0;
            AddressString = "";
        }

        /// <summary>
        /// If the "Value" attribute does not convert to a KNX address, the object falls back to
        /// address 0 with an empty string. A missing node or attribute throws before that check.
        /// </summary>
        public GroupAddress(XmlNode xmlNode)
        {
            UInt16 int16Address;
            if (!JalvirixKnx.ConvertStringToKNXAddress(xmlNode.Attributes["Value"].Value, out int16Address))
            {
                Address = 0;
                AddressString = "";
                return;
            }

            Address = int16Address;
            // The display string is taken as stored. It is not rebuilt from the numeric address.
            AddressString = xmlNode.Attributes["String"].Value;

        }


    }

    /// <summary>
    /// All the information for a KNX Communication Object
    /// </summary>
    public class KnxComObject
    {
        public string Description { get; set; }

        /// <summary>
        /// Enum used for reporting issues in attempts to convert. Not loaded for communication
        /// </summary>
        public string AllowedValues { get; set; }

        public bool U { get; set; }
        public bool T { get; set; }
        public bool Ri { get; set; }
        public bool W { get; set; }
        public bool R { get; set; }
        public bool Enabled { get; set; }

        public Int32 Priority { get; set; }

        /// <summary>
        /// External ID is simply an index for the object in its order in the itemlist.
        /// used as a point for KNX to refer to the object.
        /// Req'd for the XML output because they can be sorted/grouped to appear as seperate lists on
        /// screen
        /// </summary>
        public Int32 ExternalID { get; set; }

        /// <summary>
        /// ConfigID is alway unique for any comms object that can appear as either an Operation or a Filter. (DIP,GO, etc)
        /// Is what is stored in IdxConfig in the serialized XML file
        /// Is what is referred to by any Filter or Operation object that refers back to it.
        /// </summary>
        public Int16 ConfigID { get; set; }

        /// <summary>
        /// For Hvac objects, it may need to be updated based on the response from a SetVal STATUS
        /// </summary>
        public Int16 UpdateGA { get; set; }

        /// <summary>
        /// References to ConfigID for ComOjbs that represent Operations - CSV List with parsed values as structs
        /// </summary>
        public List<ConversionId> OperationIDs { get; set; }

        /// <summary>
        /// References to ConfigID for ComOjbs that represent Filters - CSV List with parsed values as structs
        /// </summary>
        public List<ConversionId> FilterIDs { get; set; }

        /// <summary>
        /// Conversion ID for the conversion in the Jalvirix Protocol (0-31, 255)
        /// </summary>
        public Int16 ConversionID { get; set; }

        /// <summary>
        /// Flag for Jalvirix to add the appropriate Group Addresses or not
        /// </summary>
        public bool UseLinkTables { get; set; }

        /// <summary>
        /// The address this object listens for reads on. For empty addresses
        /// always equals the ga in ListeningGAList[0]
        /// </summary>
        public GroupAddress SendingGA { get; set; }

        /// <summary>
        /// List of GA's to listen to changes on
        /// </summary>
        public List<GroupAddress> ListeningGAList { get; set; }

        /// <summary>
        /// The DPT for the object
        /// </summary>
        public DptObject Dpt { get; set; }

        /// <summary>
        /// Differentiates real KNX Objects from virtual ones
        /// </summary>
        public bool IsVirtual { get; set; }

        /// <summary>
        /// Virtual GO's with configuration tasks, get Fixed virtual status
        /// </summary>
        public bool IsFixed { get; set; }

        /// <summary>
        /// Used to broadcast TS when actived
        /// </summary>
        public bool IsGeneral { get; set; }

        public KnxComObject()
        {
            Dpt = new DptObject();
            SendingGA = new GroupAddress();
            ListeningGAList = new List<GroupAddress>();
        }


        /// <summary>
        /// Shallow copy. Dpt, SendingGA, ListeningGAList, FilterIDs and OperationIDs are shared
        /// with the source, so changing them through either object affects both.
        /// </summary>
        public KnxComObject(KnxComObject baseObject)
        {

            AllowedValues = baseObject.AllowedValues;
            Enabled = baseObject.Enabled;
            ConfigID = baseObject.ConfigID;
            ConversionID = baseObject.ConversionID;
            Description = baseObject.Description;
            Dpt = baseObject.Dpt;
            ExternalID = baseObject.ExternalID;
            FilterIDs = baseObject.FilterIDs;
            IsFixed = baseObject.IsFixed;
            IsGeneral = baseObject.IsGeneral;
            IsVirtual = baseObject.IsVirtual;
            SendingGA = baseObject.SendingGA;
            ListeningGAList = baseObject.ListeningGAList;
            OperationIDs = baseObject.OperationIDs;
            Priority = baseObject.Priority;
            R = baseObject.R;
            Ri = baseObject.Ri;
            T = baseObject.T;
            U = baseObject.U;
            W = baseObject.W;
            UpdateGA = baseObject.UpdateGA;
            UseLinkTables = baseObject.UseLinkTables;


        }
        //load with all the configuration for a KNX comm object element
        public KnxComObject(XmlNode objectNode)
        {
            // Description, AllowedValues and Active fall back to defaults when absent. Every
            // element read after the DPT lines must exist, or the read throws.
            Description = JalvirixXML.GetInnerTextWithDefault(objectNode, "Description", "");
            AllowedValues = JalvirixXML.GetInnerTextWithDefault(objectNode, "AllowedValues", "");
            Enabled = JalvirixXML.GetInnerTextWithDefault(objectNode, "Active", true);

            // If the DPT node is missing, null reaches the DptObject constructor, and its default
            // handling decides the result.
            Dpt = new DptObject(objectNode.SelectSingleNode("DPT"));
            SendingGA = new GroupAddress(objectNode.SelectSingleNode("SendingAddress"));
            ListeningGAList = ExtractGroupAddressesFromXML(objectNode.SelectSingleNode("ListeningAddresses"));


            // Flag values are parsed with Convert.ToBoolean. This accepts "True"/"False" in any
            // case, as written by bool.ToString in ToXML, and throws on anything else.
            U = Convert.ToBoolean(objectNode.SelectSingleNode("Flags").Attributes["U"].Value);
            T = Convert.ToBoolean(objectNode.SelectSingleNode("Flags").Attributes["T"].Value);
            Ri = Convert.ToBoolean(objectNode.SelectSingleNode("Flags").Attributes["Ri"].Value);
            W = Convert.ToBoolean(objectNode.SelectSingleNode("Flags").Attributes["W"].Value);
            R = Convert.ToBoolean(objectNode.SelectSingleNode("Flags").Attributes["R"].Value);

            Priority = Convert.ToInt32(objectNode.SelectSingleNode("Priority").InnerText);
            // Convert.ToInt32 then a cast to Int16. Values outside -32768..32767 wrap rather than
            // fail, for example 40000 becomes -25536.
            UpdateGA = (Int16)Convert.ToInt32(objectNode.SelectSingleNode("UpdateGA").InnerText);
            ExternalID = Convert.ToInt32(objectNode.SelectSingleNode("IdxExternal").InnerText);
            ConfigID = (Int16)Convert.ToInt32(objectNode.SelectSingleNode("IdxConfig").InnerText);
            // Filter and operation lists are parsed from the "index,inverted;index,inverted" text
            // that ToXML writes. For example "3,0;7,1" gives index 3 not inverted and index 7
            // inverted.
            FilterIDs = JalvirixConversion.ParseConversionIDs(objectNode.SelectSingleNode("IdxFilters").InnerText);
            OperationIDs = JalvirixConversion.ParseConversionIDs(objectNode.SelectSingleNode("IdxOperations").InnerText);
            // ConversionID is not stored in the XML. Every loaded object starts at 255.
            ConversionID = 255;

            // The Virtual element is optional, so files without it load as real, non-fixed
            // objects. "General" is optional inside it, and IsGeneral stays false when absent.
            XmlNode virtualNode = objectNode.SelectSingleNode("Virtual");

            if (virtualNode != null)
            {
                IsVirtual = Convert.ToBoolean(virtualNode.Attributes["Status"].Value);
                IsFixed = Convert.ToBoolean(virtualNode.Attributes["Fixed"].Value);
                if (virtualNode.Attributes["General"] != null)
                {
                    IsGeneral = Convert.ToBoolean(virtualNode.Attributes["General"].Value);
                }
            }
            else
            {
                IsVirtual = false;
                IsFixed = false;
            }




        }

        /// <summary>
        /// Element names here must match those read by the XmlNode constructor, or a saved file
        /// cannot be loaded back.
        /// </summary>
        internal XmlElement ToXML(XmlDocument xDoc)
        {
            XmlElement goNode = xDoc.CreateElement("KNXObject");
            goNode.SetAttribute("ID", ConfigID.ToString());

            //description
            XmlElement element = xDoc.CreateElement("Description");
            element.InnerText = Description;
            goNode.AppendChild(element);

            element = xDoc.CreateElement("AllowedValues");
            element.InnerText = AllowedValues;
            goNode.AppendChild(element);

            //Active
            element = xDoc.CreateElement("Active");
            element.InnerText = Enabled.ToString();
            goNode.AppendChild(element);

            //DPT
            element = xDoc.CreateElement("DPT");
            element.SetAttribute("Value", Dpt.Value.ToString());
            goNode.AppendChild(element);

            //Sending Address
            element = xDoc.CreateElement("SendingAddress");
            // The sending address "Value" is written as a decimal number. On load the same text
            // goes through the string-to-KNX-address conversion.
            element.SetAttribute("Value", SendingGA.Address.ToString());
            element.SetAttribute("String", SendingGA.AddressString);
            goNode.AppendChild(element);

            //Listening Addresses
            element = xDoc.CreateElement("ListeningAddresses");

            // This first element is replaced on the first loop pass and is never appended.
            XmlElement addressNode = xDoc.CreateElement("Address");

            foreach (GroupAddress t in ListeningGAList)
            {
                addressNode = xDoc.CreateElement("Address");
                addressNode.SetAttribute("Value", t.Address.ToString());
                addressNode.SetAttribute("String", t.AddressString);

                element.AppendChild(addressNode);
            }

            goNode.AppendChild(element);


            //Flags
            element = xDoc.CreateElement("Flags");
            element.SetAttribute("U", U.ToString());
            element.SetAttribute("T", T.ToString());
            element.SetAttribute("Ri", Ri.ToString());
            element.SetAttribute("W", W.ToString());
            element.SetAttribute("R", R.ToString());
            goNode.AppendChild(element);

            //Priority
            element = xDoc.CreateElement("Priority");
            element.InnerText = Priority.ToString();
            goNode.AppendChild(element);

            //UpdateGA
            element = xDoc.CreateElement("UpdateGA");
            element.InnerText = UpdateGA.ToString();
            goNode.AppendChild(element);

            //External Index
            element = xDoc.CreateElement("IdxExternal");
            element.InnerText = ExternalID.ToString();
            goNode.AppendChild(element);


            //Config Index
            element = xDoc.CreateElement("IdxConfig");
            element.InnerText = ConfigID.ToString();
            goNode.AppendChild(element);


            //Operations
            element = xDoc.CreateElement("IdxOperations");

            // Builds "index,flag" pairs joined by ';' with no trailing separator. An empty list
            // writes empty text. The lists must not be null here.
            string conversionsString = "";

            for (int i = 0; i < OperationIDs.Count; i++)
            {
                conversionsString += OperationIDs[i].ConversionIndex.ToString();
                if (OperationIDs[i].IsInverted)
                {
                    conversionsString += ",1";
                }
                else
                {
                    conversionsString += ",0";
                }

                if (i != OperationIDs.Count - 1)
                {
                    conversionsString += ";";
                }
            }

            element.InnerText = conversionsString;
            goNode.AppendChild(element);


            //Filters
            element = xDoc.CreateElement("IdxFilters");



            conversionsString = "";

            for (int i = 0; i < FilterIDs.Count; i++)
            {
                conversionsString += FilterIDs[i].ConversionIndex.ToString();
                if (FilterIDs[i].IsInverted)
                {
                    conversionsString += ",1";
                }
                else
                {
                    conversionsString += ",0";
                }

                if (i != FilterIDs.Count - 1)
                {
                    conversionsString += ";";
                }
            }

            element.InnerText = conversionsString;
            goNode.AppendChild(element);

            //virtual
            element = xDoc.CreateElement("Virtual");
            element.SetAttribute("Status", IsVirtual.ToString());
            element.SetAttribute("Fixed", IsFixed.ToString());
            element.SetAttribute("General", IsGeneral.ToString());
            goNode.AppendChild(element);

            return goNode;
        }



        /// <summary>
        /// Unlike the sending address, an address that fails to convert is still added, with
        /// whatever value the conversion left in gaUint. A missing ListeningAddresses node throws.
        /// </summary>
        private List<GroupAddress> ExtractGroupAddressesFromXML(XmlNode groupAddress)
        {

            List<GroupAddress> groupAddressList = new List<GroupAddress>();

            Int16 i = 0;
            foreach (XmlNode groupAddressNode in groupAddress.SelectNodes("Address"))
            {
                GroupAddress ga = new GroupAddress();

                UInt16 gaUint;
                JalvirixKnx.ConvertStringToKNXAddress(groupAddressNode.Attributes["Value"].Value, out gaUint);

                ga.Address = gaUint;
                ga.AddressString = groupAddressNode.Attributes["String"].Value;
                groupAddressList.Add(ga);
                i++;
            }



            return groupAddressList;
        }



        /// <summary>
        /// Maps 0..3 to their labels. Any value outside that range is shown as "3: Low".
        /// </summary>
        public string GetPriorityString()
        {
            switch (Priority)
            {
                case 0:
                    return "0: System";

                case 1:
                    return "1: Normal";

                case 2:
                    return "2: Urgent";

                case 3:
                    return "3: Low";


                default:
                    return "3: Low";

            }
        }
    }

    /// <summary>
    /// Row for temperature sensor in temp sensor list
    /// </summary>
    public class KnxTempSensor
    {


        public bool Enabled { get; set; }


        public KnxTempSensor(KnxTempSensor baseObject)
        {
            Enabled = baseObject.Enabled;
        }
        public KnxTempSensor()
        {

        }
        public KnxTempSensor(XmlNode tempSensorNode)
        {
            Enabled = JalvirixXML.GetAttributeWithDefault(tempSensorNode, "Enabled", false);
        }

        internal XmlElement ToXML(XmlDocument xDoc)
        {
            XmlElement setPointNode = xDoc.CreateElement("TemperatureSensor");

            setPointNode.SetAttribute("Enabled", Enabled.ToString());

            return setPointNode;
        }

    }

    /// <summary>
    /// Structure to hold all the enum bools for an OperatingMode DPT
    /// </summary>
    public class OperatingMode
    {
        /// <summary>
        /// Specify the type of DPT previously stored in and SetCmd operation that owns it
        /// Basic or 20105
        /// </summary>
        public Base_Dpt_Hvac OpmodeDpt { get; set; }

        public bool Dpt1100Enabled { get; set; }
        public bool Dpt5001Enabled { get; set; }
        public bool BitControlEnabled { get; set; }
        public bool BitStatusEnabled { get; set; }
        public bool EnableSetback { get; set; }

        public OperatingMode(OperatingMode baseObject)
        {
            BitControlEnabled = baseObject.BitControlEnabled;
            BitStatusEnabled = baseObject.BitStatusEnabled;
            Dpt1100Enabled = baseObject.Dpt1100Enabled;
            Dpt5001Enabled = baseObject.Dpt5001Enabled;
            EnableSetback = baseObject.EnableSetback;
            OpmodeDpt = baseObject.OpmodeDpt;
        }

        public OperatingMode()
        {

        }
        /// <summary>
        /// The legacy boolean attributes DPT20105 and DPT5010 take priority over SelectedDPT when
        /// either is true. DPT20105 is checked first.
        /// </summary>
        public OperatingMode(XmlNode opModeNode)
        {
            OpmodeDpt = (Base_Dpt_Hvac)JalvirixXML.GetAttributeWithDefault(opModeNode, "SelectedDPT", 0);

            if (JalvirixXML.GetAttributeWithDefault(opModeNode, "DPT20105", false))
            {
                OpmodeDpt = Base_Dpt_Hvac.DPT_20105;
            }
            else if (JalvirixXML.GetAttributeWithDefault(opModeNode, "DPT5010", false))
            {
                OpmodeDpt = Base_Dpt_Hvac.DPT_5X;
            }


            // The attribute name "DPT1001" feeds Dpt1100Enabled, and ToXML writes the same name.
            // Renaming it on only one side breaks round-tripping.
            Dpt1100Enabled = JalvirixXML.GetAttributeWithDefault(opModeNode, "DPT1001", false);
            Dpt5001Enabled = JalvirixXML.GetAttributeWithDefault(opModeNode, "DPT5001", false);
            EnableSetback = JalvirixXML.GetAttributeWithDefault(opModeNode, "Setback", false);
            BitControlEnabled = JalvirixXML.GetAttributeWithDefault(opModeNode, "BitControl", false);
            BitStatusEnabled = JalvirixXML.GetAttributeWithDefault(opModeNode, "BitStatus", false);
        }

        /// <summary>
        /// Only SelectedDPT is written for the DPT choice. The legacy attributes are never written,
        /// so a saved file loads through SelectedDPT alone.
        /// </summary>
        internal XmlElement ToXML(XmlDocument xDoc)
        {
            XmlElement opNode = xDoc.CreateElement("OperatingMode");

            opNode.SetAttribute("SelectedDPT", ((Int32)OpmodeDpt).ToString());
            opNode.SetAttribute("DPT1001", Dpt1100Enabled.ToString());
            opNode.SetAttribute("DPT5001", Dpt5001Enabled.ToString());
            opNode.SetAttribute("Setback", EnableSetback.ToString());
            opNode.SetAttribute("BitControl", BitControlEnabled.ToString());
            opNode.SetAttribute("BitStatus", BitStatusEnabled.ToString());


            return opNode;
        }
    }




}
