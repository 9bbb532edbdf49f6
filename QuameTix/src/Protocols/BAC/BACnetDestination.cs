using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using QuameTix.JalvirixUtils;

namespace QuameTix.Protocols.BAC
{
    /// <summary>
    ///     BACnet notification recipient
    /// </summary>
    public class BACnetDestination
    {
        /// <summary>
        ///     A name that represents the current object
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Valid notification days
        /// </summary>
        public int ValidDays { get; set; }

        /// <summary>
        ///     Transition list
        /// </summary>
        public int Transitions { get; set; }

        /// <summary>
        ///     When the notification is valid from time
        /// </summary>
        public DateTime FromTime { get; set; }

        /// <summary>
        ///     When the notification is valid to time
        /// </summary>
        public DateTime ToTime { get; set; }

        /// <summary>
        ///     Recipient ID (device instance of the recipient)
        /// </summary>
        public int RecipientID { get; set; }

        /// <summary>
        ///     Process Identifier number
        /// </summary>
        public int ProcessID { get; set; }

        /// <summary>
        ///     Confirmed notifications flag
        /// </summary>
        public bool IssueConfirmedNotifications { get; set; }

        /// <summary>
        ///     If the destination defined is an address (IP/MSTP), a remote network or a device instance
        /// </summary>
        public BacRecipientType RecipientType { get; set; }

        /// <summary>
        ///     Flag to distinguish if the recipient address is defined as MSTP or ISO 8802-2 (Ethernet) [BACnet]
        /// </summary>
        public bool IsMSTP { get; set; }

        /// <summary>
        ///     When not IP this will be the address
        /// </summary>
        public int RecipientAddressMSTP { get; set; }

        /// <summary>
        ///     IP address number. ASCII with periods (ex. 192.168.0.1) [TCP/IP]
        /// </summary>
        public string RecipientAddressIP { get; set; }

        /// <summary>
        ///     Port number (IP)
        /// </summary>
        public int RecipientAddressPort { get; set; }

        /// <summary>
        ///     MAC address (MSTP)
        /// </summary>
        public byte[] RecipientMacAddress { get; set; }

        /// <summary>
        ///     Other address (NUMERIC_ADDR_MISC)
        /// </summary>
        public byte[] RecipientOtherAddress { get; set; }

        /// <summary>
        ///     Recipient network address
        /// </summary>
        public int RecipientNetworkNumber { get; set; }

        /// <summary>
        ///     Recipient BACnet instance
        /// </summary>
        public int RecipientInstance { get; set; }

        /// <summary>
        ///     Whether the address is a global broadcast address
        /// </summary>
        public bool IsGlobalBroadcast { get; set; }

        /// <summary>
        ///     Whether the address is a local broadcast address
        /// </summary>
        public bool IsBroadcast { get; set; }

        /// <summary>
        ///     Copy constructor. Parameterised constructor with BACnetDestination as parameter. A copy of the base object value is returned
        /// </summary>
        /// <param name="baseObject">Object to be copied from.</param>
        public BACnetDestination(BACnetDestination baseObject)
        {
            // The byte arrays RecipientMacAddress and RecipientOtherAddress are copied by
            // reference. Changing their bytes in place affects both objects.
            IsMSTP = baseObject.IsMSTP;
            RecipientType = baseObject.RecipientType;
            IsBroadcast = baseObject.IsBroadcast;
            FromTime = baseObject.FromTime;
            IsGlobalBroadcast = baseObject.IsGlobalBroadcast;
            Name = baseObject.Name;
            ProcessID = baseObject.ProcessID;
            RecipientID = baseObject.RecipientID;
            RecipientAddressIP = baseObject.RecipientAddressIP;
            RecipientAddressMSTP = baseObject.RecipientAddressMSTP;
            RecipientAddressPort = baseObject.RecipientAddressPort;
            RecipientInstance = baseObject.RecipientInstance;
            RecipientMacAddress = baseObject.RecipientMacAddress;
            RecipientNetworkNumber = baseObject.RecipientNetworkNumber;
            ToTime = baseObject.ToTime;
            Transitions = baseObject.Transitions;
            ValidDays = baseObject.ValidDays;
            RecipientOtherAddress = baseObject.RecipientOtherAddress;
            IssueConfirmedNotifications = baseObject.IssueConfirmedNotifications;
        }

        public BACnetDestination()
        {
        }

        /// <summary>
        /// Name, ValidDays, FromTime, ToTime, RecipientID, ProcID, IssueConfNotifications,
        /// Transitions, RecipientInstance and RecipientNetwork are required nodes. FromTime and
        /// ToTime must match "dd/MM/yyyy HH:mm:ss" exactly.
        /// </summary>
        public BACnetDestination(XmlNode destNode)
        {
            Name = destNode.SelectSingleNode("Name").InnerText;
            ValidDays = JalvirixBACnet.ParseValidDaysFromString(destNode.SelectSingleNode("ValidDays").InnerText);
            FromTime = DateTime.ParseExact(destNode.SelectSingleNode("FromTime").InnerText, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            ToTime = DateTime.ParseExact(destNode.SelectSingleNode("ToTime").InnerText, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            RecipientID = Convert.ToInt32(destNode.SelectSingleNode("RecipientID").InnerText);
            ProcessID = Convert.ToInt32(destNode.SelectSingleNode("ProcID").InnerText);
            IssueConfirmedNotifications = Convert.ToBoolean(destNode.SelectSingleNode("IssueConfNotifications").InnerText);
            Transitions = Convert.ToInt32(destNode.SelectSingleNode("Transitions").InnerText);
            // The value is either a boolean from the older format or the numeric BacRecipientType.
            // A missing node gives "0".
            var recipientIsAddress = JalvirixXML.GetInnerTextWithDefault(destNode, "RecipientIsAddress", "0");
            //K_05 Support for legacy maps 
            if (recipientIsAddress.ToLower() == "true" || recipientIsAddress.ToLower() == "false")
            {
                // Both "true" and "false" map to DEVICE.
                RecipientType = BacRecipientType.DEVICE;
            }
            else
            {
                // The number is cast without a range check, so an undefined value becomes an enum
                // value with no name.
                RecipientType = (BacRecipientType)Convert.ToInt32(recipientIsAddress);
            }
            RecipientInstance = Convert.ToInt32(destNode.SelectSingleNode("RecipientInstance").InnerText);
            // If the node is missing, the text "FF" is used instead, which converts to a single
            // 0xFF byte.
            RecipientOtherAddress = TypeUtils.StringToByteArray(JalvirixXML.GetInnerTextWithDefault(destNode, "RecipientAddressOther", "FF"));
            if (destNode.SelectSingleNode("RecipientAddressMSTP") != null)
            {
                long mstpValue;
                // A valid hex string above 0xFF cannot be a one-byte MSTP MAC, so it is stored as
                // an "other" address. For example, "1A2B" is 6699, which goes this way. Values up
                // to 0xFF are read as decimal in the else branch, so "FF" passes the hex test but
                // then throws in Convert.ToInt32.
                if (TypeUtils.IsValidHexByteArray(destNode.SelectSingleNode("RecipientAddressMSTP").InnerText) && long.TryParse(destNode.SelectSingleNode("RecipientAddressMSTP").InnerText, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out mstpValue) && mstpValue > 255)
                {
                    //K_05 Support for legacy maps
                    RecipientAddressMSTP = 0;
                    // Only ADDRESS_MSTP is changed to ADDRESS_OTHER. Every other recipient type is
                    // kept as it is.
                    RecipientType = RecipientType == BacRecipientType.ADDRESS_MSTP ? BacRecipientType.ADDRESS_OTHER : RecipientType;
                    RecipientOtherAddress = TypeUtils.StringToByteArray(destNode.SelectSingleNode("RecipientAddressMSTP")
                        .InnerText);
                }
                else
                {
                    RecipientAddressMSTP = Convert.ToInt32(destNode.SelectSingleNode("RecipientAddressMSTP").InnerText);
                }
            }
            else
            {
                if (destNode.SelectSingleNode("RecipientAddress") != null)
                {
                    //K_05 Old support for old maps
                    RecipientAddressMSTP = Convert.ToInt32(destNode.SelectSingleNode("RecipientAddress").InnerText);
                }
                else
                {
                    RecipientAddressMSTP = 0; // 0 - non used
                }
            }
            if (destNode.SelectSingleNode("RecipientAddressPort") != null)
            {
                RecipientAddressPort = Convert.ToInt32(destNode.SelectSingleNode("RecipientAddressPort").InnerText);
            }
            else
            {
                // The port defaults to 80 when the node is absent.
                RecipientAddressPort = 80; // 80 - default
            }

            if (destNode.SelectSingleNode("RecipientAddressIP") != null)
            {
                RecipientAddressIP = destNode.SelectSingleNode("RecipientAddressIP").InnerText;
            }
            else
            {
                RecipientAddressIP = "192.168.1.1"; // Default not IP recipients
            }

            RecipientNetworkNumber = Convert.ToInt32(destNode.SelectSingleNode("RecipientNetwork").InnerText);
            // The GlobalBroadcast node is read only when Broadcast is present. If Broadcast exists
            // without GlobalBroadcast, the constructor throws.
            if (destNode.SelectSingleNode("Broadcast") != null)
            {
                IsGlobalBroadcast = Convert.ToBoolean(destNode.SelectSingleNode("GlobalBroadcast").InnerText);
                IsBroadcast = Convert.ToBoolean(destNode.SelectSingleNode("Broadcast").InnerText);
            }
            else
            {
                IsGlobalBroadcast = false;
                IsBroadcast = false;
            }
        }
    }
}
